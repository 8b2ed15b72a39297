using System.IO;
using LuaInterface;

namespace LuaFramework {
    public class LuaManager : Manager {
        private LuaState lua;
        private LuaLoader loader;

        /// <summary>
        /// Starts Lua with every bundle in DataPath/lua/ as a search bundle.
        /// </summary>
        public void InitStart() {
            loader = new LuaLoader();
            string luaPath = Util.DataPath + "lua/";
            if (Directory.Exists(luaPath)) {
                foreach (string file in Directory.GetFiles(luaPath)) {
                    loader.AddBundle("lua/" + Path.GetFileName(file));
                }
            }
            lua = new LuaState();
            lua.Start();
        }

        public void DoFile(string filename) {
            lua.DoFile(filename);
        }

        /// <summary>
        /// Calls the Lua function of that dotted name; null when Lua is not started or it is missing.
        /// </summary>
        public object[] CallFunction(string funcName, params object[] args) {
            if (lua == null) return null;
            LuaFunction func = lua.GetFunction(funcName);
            if (func == null) return null;
            object[] results = func.Call(args);
            func.Dispose();
            return results;
        }

        public void Close() {
            if (lua != null) {
                lua.Dispose();
                lua = null;
            }
        }
    }
}
