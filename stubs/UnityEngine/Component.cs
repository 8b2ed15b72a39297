// Stand-in for Unity's Component and Behaviour (Unity is not here).
namespace UnityEngine {
    public class Component : Object {
        internal GameObject owner;

        public GameObject gameObject {
            get { return owner; }
        }

        public Transform transform {
            get { return owner.transform; }
        }

        public override string name {
            get { return owner.name; }
            set { owner.name = value; }
        }

        public T GetComponent<T>() {
            return owner.GetComponent<T>();
        }

        public T[] GetComponents<T>() {
            return owner.GetComponents<T>();
        }

        public T GetComponentInParent<T>() {
            return owner.GetComponentInParent<T>();
        }

        internal override void DestroyNow() {
            // A Transform is kept here without a word, whereas Unity also refuses to destroy it
            // but logs an error.
            if (destroyed || this is Transform) return;
            MonoBehaviour mb = this as MonoBehaviour;
            if (mb != null && mb.awoken) Host.Send(this, "OnDestroy");
            destroyed = true;
            owner.components.Remove(this);
        }
    }

    public class Behaviour : Component {
        bool enabledState = true;

        public bool enabled {
            get { return enabledState; }
            set { enabledState = value; }
        }
    }
}
