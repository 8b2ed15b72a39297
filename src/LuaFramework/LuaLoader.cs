/*
 * Lua file loader that registers itself as the LuaFileUtils instance, with zip mode off and ".res"
 * as the extension. Callers can then add asset bundles found under Util.DataPath as search
 * bundles.
 */
using System;
using System.IO;
using UnityEngine;
using LuaInterface;

namespace LuaFramework {
    public class LuaLoader : LuaFileUtils {
        public LuaLoader() {
            instance = this;
            beZip = false;//这里改为false为了使用：LuaFileUtils.instance.AddSearchBundle加载对应的资源
            extName = ".res";
        }

        public void AddBundle(string bundleName) {//添加Bundle的文件查找
            string path = Util.DataPath +bundleName.ToLower();
            if (File.Exists(path)) {
                AssetBundle bundle = AssetBundle.LoadFromFile(path);
                if (bundle != null) {
                    // The search key drops "lua/" and ".res" and is lowercased, so
                    // "lua/lua_math.res" becomes "lua_math". A missing file or a failed load adds
                    // nothing.
                    bundleName = bundleName.Replace("lua/", string.Empty).Replace(".res", string.Empty);
                    AddSearchBundle(bundleName.ToLower(), bundle);
                }
            }
        }

        //读取打包中的Lua文件
        public override byte[] ReadFile(string fileName) {
            return base.ReadFile(fileName);
        }
    }
}
