// Stand-in for Unity's scenes, Camera, Screen and Input (Unity is not here). Scenes are not
// written: loading or unloading one is an AsyncOperation done next frame. A key is down for the
// one frame after Host.PressKey.
using UnityEngine;

namespace UnityEngine {
    public class Camera : Behaviour {
        public static Camera main {
            get {
                foreach (GameObject go in Host.objects) {
                    Camera cam = go.GetComponent<Camera>();
                    if (cam != null && cam.enabled && go.activeInHierarchy) return cam;
                }
                return null;
            }
        }
    }

    public static class SleepTimeout {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen {
        public static int sleepTimeout = SleepTimeout.SystemSetting;
    }

    public enum KeyCode {
        None = 0,
        Escape = 27
    }

    public static class Input {
        internal static KeyCode down;

        public static bool anyKeyDown {
            get { return down != KeyCode.None; }
        }

        public static bool GetKeyDown(KeyCode key) {
            return key != KeyCode.None && down == key;
        }
    }
}

namespace UnityEngine.SceneManagement {
    public enum LoadSceneMode {
        Single,
        Additive
    }

    public static class SceneManager {
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) {
            return new AsyncOperation { readyFrame = Host.frame + 1 };
        }

        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) {
            return new AsyncOperation { readyFrame = Host.frame + 1 };
        }
    }
}
