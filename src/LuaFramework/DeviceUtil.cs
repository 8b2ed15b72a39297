using UnityEngine;

namespace LuaFramework {
    public static class DeviceUtil {
        /// <summary>
        /// The language pack's name for the device language, e.g. "English".
        /// </summary>
        public static string GetLanguageName() {
            return Application.systemLanguage.ToString();
        }
    }
}
