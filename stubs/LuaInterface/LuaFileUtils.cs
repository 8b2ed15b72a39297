// Stand-in for ToLua's LuaFileUtils (ToLua is not here). This stand-in reads Lua files only from
// the bundles registered with AddSearchBundle: "X" from bundle "lua", "UI/X" from bundle "lua_ui".
using System.Collections.Generic;
using UnityEngine;

namespace LuaInterface {
    public class LuaFileUtils {
        protected static LuaFileUtils instance;
        public bool beZip = true;
        public string extName = ".unity3d";
        readonly Dictionary<string, AssetBundle> bundles = new Dictionary<string, AssetBundle>();

        public static LuaFileUtils Instance {
            get {
                if (instance == null) instance = new LuaFileUtils();
                return instance;
            }
        }

        public void AddSearchBundle(string name, AssetBundle bundle) {
            bundles[name] = bundle;
        }

        // Unloads the search bundles; the next Instance is a new one.
        public void Dispose() {
            foreach (AssetBundle bundle in bundles.Values) bundle.Unload(true);
            bundles.Clear();
            instance = null;
        }

        // The file's bytes, or null when it is found nowhere.
        public virtual byte[] ReadFile(string fileName) {
            fileName = fileName.Replace('\\', '/');
            if (fileName.EndsWith(".lua")) fileName = fileName.Substring(0, fileName.Length - 4);
            int slash = fileName.LastIndexOf('/');
            string bundleName = slash < 0 ? "lua" : "lua_" + fileName.Substring(0, slash).Replace('/', '_').ToLower();
            AssetBundle bundle;
            if (!bundles.TryGetValue(bundleName, out bundle)) return null;
            TextAsset text = bundle.LoadAsset<TextAsset>(fileName.Substring(slash + 1));
            return text == null ? null : text.bytes;
        }
    }
}
