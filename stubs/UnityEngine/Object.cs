// Stand-in for Unity's UnityEngine.Object (Unity is not here): name, instance id, Instantiate,
// Destroy; a destroyed object compares equal to null, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
    public class Object {
        static int lastId;
        readonly int instanceId = ++lastId;
        string objectName = "";
        internal bool destroyed;

        public virtual string name {
            get { return objectName; }
            set { objectName = value; }
        }

        public int GetInstanceID() {
            return instanceId;
        }

        public static bool operator ==(Object a, Object b) {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) {
            return !(a == b);
        }

        public override bool Equals(object other) {
            return other == null ? destroyed : ReferenceEquals(this, other);
        }

        public override int GetHashCode() {
            return instanceId;
        }

        public override string ToString() {
            return name;
        }

        // A GameObject is copied with its children and components; a component copies its object.
        public static T Instantiate<T>(T original) where T : Object {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(source, null, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map) {
                if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
            }
            copy.WakeAll();
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map) {
            GameObject copy = new GameObject(source.name);
            copy.SetActiveState(source.activeSelf);
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.parent = parent;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localScale = source.transform.localScale;
            copy.transform.localEulerAngles = source.transform.localEulerAngles;
            foreach (Component c in source.components) {
                if (c is Transform) continue;
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(cc);
                map[c] = cc;
            }
            for (int i = 0; i < source.transform.childCount; i++) {
                CloneTree(source.transform.GetChild(i).gameObject, copy.transform, map);
            }
            return copy;
        }

        // Serialized state is copied as Unity does: public fields and the engine's own state;
        // references into the copied tree point at the copies; delegates are not copied.
        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map) {
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType) {
                if (t == typeof(MonoBehaviour)) continue;
                var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                foreach (FieldInfo f in t.GetFields(flags)) {
                    // Private fields of script types are skipped, whereas Unity also copies those
                    // marked with SerializeField.
                    if (!f.IsPublic && t.Assembly != typeof(Object).Assembly) continue;
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    f.SetValue(to, MapValue(f.GetValue(from), map));
                }
            }
        }

        static object MapValue(object value, Dictionary<Object, Object> map) {
            Object o = value as Object;
            if ((object)o != null) {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            IList list = value as IList;
            if (list == null || value is string) return value;
            IList copy = value is Array ? (IList)((Array)value).Clone() : (IList)Activator.CreateInstance(value.GetType());
            for (int i = 0; i < list.Count; i++) {
                object item = MapValue(list[i], map);
                if (value is Array) copy[i] = item; else copy.Add(item);
            }
            return copy;
        }

        public static void Destroy(Object obj) {
            // Destruction takes effect at once, so the object equals null from the next line on,
            // while Unity destroys it at the end of the current frame.
            if (obj != null) obj.DestroyNow();
        }

        internal virtual void DestroyNow() {
            destroyed = true;
        }

        /// <summary>
        /// This does nothing here, whereas Unity marks the object to survive a scene load.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) {
        }
    }
}
