/*
 * Static helpers over Unity's Application and the facade, covering paths, logging, size text,
 * calls into Lua and hashing.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace LuaFramework {
    public static class Util {
        /// <summary>
        /// 数据目录: persistentDataPath/<AppPrefix lower case>/
        /// </summary>
        public static string DataPath {
            // For a persistentDataPath of /data and the prefix "Game", this gives /data/game/.
            get { return Application.persistentDataPath + "/" + AppConst.AppPrefix.ToLower() + "/"; }
        }

        /// <summary>
        /// 游戏包资源目录
        /// </summary>
        public static string AppContentPath() {
            return Application.streamingAssetsPath + "/";
        }

        public static void Log(string str) {
            Debug.Log(str);
        }

        public static void LogError(string str) {
            Debug.LogError(str);
        }

        public static string FormatSize(float size) {
            // Sizes are shown in bytes, kilobytes or megabytes. For example, 512 gives "512B",
            // 1536 gives "1.50KB" and 2097152 gives "2.00MB".
            if (size < 1024) return size.ToString("F0") + "B";
            if (size < 1024 * 1024) return (size / 1024).ToString("F2") + "KB";
            return (size / (1024 * 1024)).ToString("F2") + "MB";
        }

        /// <summary>
        /// 执行Lua方法 module.func; null when Lua is not started or the function is missing.
        /// </summary>
        public static object[] CallMethod(string module, string func, params object[] args) {
            LuaManager luaMgr = Facade.Instance.GetManager<LuaManager>();
            if (luaMgr == null) return null;
            // The module and function are joined with a dot, so CallMethod("Game", "Start") calls
            // Game.Start.
            return luaMgr.CallFunction(module + "." + func, args);
        }

        public static void ClearMemory() {
            GC.Collect();
        }

        public static void OpenURL(string url) {
            Application.OpenURL(url);
        }

        public static string md5(string source) {
            byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(source));
            // An MD5 hash is always 16 bytes, so this is 32 lower-case hex characters.
            return Convert.ToHexString(hash).ToLower();
        }
    }
}
