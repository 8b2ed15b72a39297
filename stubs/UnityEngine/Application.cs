// Stand-in for Unity's Application and PlayerPrefs (Unity is not here). The data folders are
// folders under the working directory; the host (tests) may point them elsewhere.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
    public enum RuntimePlatform {
        OSXPlayer = 1,
        WindowsPlayer = 2,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }

    public enum SystemLanguage {
        Chinese = 6,
        English = 10,
        Indonesian = 20,
        Thai = 39,
        Vietnamese = 41
    }

    public static partial class Application {
        public static string persistentDataPath { get; set; } = Path.GetFullPath("PersistentData");
        public static string streamingAssetsPath { get; set; } = Path.GetFullPath("StreamingAssets");
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static int targetFrameRate { get; set; }

        /// <summary>
        /// Unity opens the URL in the system browser or handler; this stub only logs it.
        /// </summary>
        public static void OpenURL(string url) {
            Debug.Log("Application.OpenURL: " + url);
        }
    }

    // Kept in memory.
    public static class PlayerPrefs {
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0) {
            int value;
            return ints.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value) {
            ints[key] = value;
        }

        public static void DeleteKey(string key) {
            ints.Remove(key);
        }
    }
}
