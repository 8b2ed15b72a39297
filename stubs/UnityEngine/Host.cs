// Stand-in only, no Unity API: the host (a test or the example) does the engine's part here.
// Step() runs one frame: time moves on by FrameTime, then pending Starts, Updates, due Invokes
// and coroutines.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
    public static class Host {
        public static float FrameTime = 0.02f;
        internal static int frame;
        static KeyCode pressed;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        internal class Invocation {
            public MonoBehaviour target;
            public string method;
            public float due;
        }

        public static void Step(int frames = 1) {
            for (int f = 0; f < frames; f++) {
                Time.Advance(FrameTime);
                frame++;
                Input.down = pressed;
                pressed = KeyCode.None;
                List<MonoBehaviour> live = LiveBehaviours();
                foreach (MonoBehaviour mb in live) {
                    if (!mb.started && mb.enabled && mb != null) {
                        mb.started = true;
                        Send(mb, "Start");
                    }
                }
                foreach (MonoBehaviour mb in live) {
                    if (mb.started && mb.enabled && mb != null && mb.gameObject.activeInHierarchy) Send(mb, "Update");
                }
                foreach (Invocation i in invokes.ToArray()) {
                    if (i.due > Time.time || !invokes.Contains(i)) continue;
                    invokes.Remove(i);
                    if (i.target != null) Send(i.target, i.method);
                }
                foreach (Coroutine c in coroutines.ToArray()) {
                    if (c.owner == null) {
                        coroutines.Remove(c);
                        continue;
                    }
                    c.Resume();
                    if (c.isDone) coroutines.Remove(c);
                }
            }
        }

        // The key is down for the next frame.
        public static void PressKey(KeyCode key) {
            pressed = key;
        }

        // Sends OnApplicationPause(pause) to every behaviour, as Unity does when the app is paused or resumed.
        public static void Pause(bool pause) {
            foreach (MonoBehaviour mb in LiveBehaviours()) Send(mb, "OnApplicationPause", pause);
        }

        static List<MonoBehaviour> LiveBehaviours() {
            var live = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray()) {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components) {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null && mb.awoken) live.Add(mb);
                }
            }
            return live;
        }

        // Calls the method of that name (with the argument when it takes one); an exception is
        // logged, as Unity does. False when there is no such method.
        internal static bool Send(object target, string name, object arg = null) {
            MethodInfo m = Find(target.GetType(), name);
            if (m == null) return false;
            try {
                m.Invoke(target, m.GetParameters().Length == 0 ? null : new object[] { arg });
            } catch (TargetInvocationException e) {
                Debug.LogError(e.InnerException.ToString());
            }
            return true;
        }

        static MethodInfo Find(Type type, string name) {
            string key = type.FullName + "." + name;
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && found == null; t = t.BaseType) {
                foreach (MethodInfo m in t.GetMethods(flags)) {
                    if (m.Name == name && m.GetParameters().Length <= 1) {
                        found = m;
                        break;
                    }
                }
            }
            methods[key] = found;
            return found;
        }
    }
}
