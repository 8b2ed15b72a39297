// Stand-in for Unity's GameObject (Unity is not here): components, activity, Find, SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public sealed class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        bool active = true;

        public GameObject() : this("New Game Object") {
        }

        public GameObject(string name) {
            this.name = name;
            Attach(new Transform());
            Host.objects.Add(this);
        }

        public Transform transform {
            get { return (Transform)components[0]; }
        }

        public bool activeSelf {
            get { return active; }
        }

        public bool activeInHierarchy {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// Only Awake is sent, and only on activation, whereas Unity also sends OnEnable and
        /// OnDisable when activity changes.
        /// </summary>
        public void SetActive(bool value) {
            active = value;
            if (value) WakeAll();
        }

        internal void SetActiveState(bool value) {
            active = value;
        }

        internal void Attach(Component c) {
            c.owner = this;
            components.Add(c);
        }

        // Awake for each behaviour of this object and its children that is active and not yet awake.
        internal void WakeAll() {
            if (!activeInHierarchy) return;
            foreach (Component c in components.ToArray()) {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null) mb.Wake();
            }
            foreach (Transform child in transform.children.ToArray()) child.gameObject.WakeAll();
        }

        public T AddComponent<T>() where T : Component {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type) {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true)) {
                if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            // Unity's serializer gives a new script empty lists and arrays, never null.
            foreach (var f in type.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public)) {
                if (f.GetValue(c) != null) continue;
                if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(f.FieldType));
            }
            Attach(c);
            MonoBehaviour mb = c as MonoBehaviour;
            // Unity would send OnEnable after Awake here; this stub sends only Awake.
            if (mb != null && activeInHierarchy) mb.Wake();
            return c;
        }

        public Component GetComponent(Type type) {
            foreach (Component c in components) {
                if (type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        public Component GetComponent(string type) {
            foreach (Component c in components) {
                if (c.GetType().Name == type) return c;
            }
            return null;
        }

        public T GetComponent<T>() {
            foreach (Component c in components) {
                if (c is T) return (T)(object)c;
            }
            return default(T);
        }

        public T[] GetComponents<T>() {
            var found = new List<T>();
            foreach (Component c in components) {
                if (c is T) found.Add((T)(object)c);
            }
            return found.ToArray();
        }

        public T GetComponentInParent<T>() {
            for (Transform t = transform; t != null; t = t.parent) {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        public static GameObject Find(string name) {
            foreach (GameObject go in Host.objects) {
                // The name must match exactly, whereas Unity reads a name containing '/' as a path
                // through the hierarchy.
                if (go.name == name && go.activeInHierarchy) return go;
            }
            return null;
        }

        public void SendMessage(string methodName) {
            SendMessage(methodName, null);
        }

        // Reaches the method of that name on every behaviour, at any access level, as Unity does.
        public void SendMessage(string methodName, object value) {
            bool received = false;
            foreach (Component c in components.ToArray()) {
                if (c is MonoBehaviour && Host.Send(c, methodName, value)) received = true;
            }
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // OnDestroy reaches every behaviour of the tree before any of them is destroyed.
        internal override void DestroyNow() {
            if (destroyed) return;
            // Unity sends OnDisable to enabled behaviours before OnDestroy; this stub sends only
            // OnDestroy.
            SendDestroy();
            MarkDestroyed();
            transform.parent = null;
        }

        void SendDestroy() {
            foreach (Component c in components.ToArray()) {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && mb.awoken) Host.Send(c, "OnDestroy");
            }
            foreach (Transform child in transform.children.ToArray()) child.gameObject.SendDestroy();
        }

        void MarkDestroyed() {
            foreach (Component c in components) c.destroyed = true;
            foreach (Transform child in transform.children) child.gameObject.MarkDestroyed();
            destroyed = true;
            Host.objects.Remove(this);
        }
    }
}
