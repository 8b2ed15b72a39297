// Stand-in for Unity's Transform (Unity is not here): local values and the parent/child tree;
// no world space, so SetParent keeps the local values.
using System.Collections.Generic;

namespace UnityEngine {
    public class Transform : Component {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Vector3 localEulerAngles { get; set; }

        public Transform parent {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        public void SetParent(Transform value) {
            if ((object)parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = value;
            if ((object)value != null) value.children.Add(this);
        }

        public int childCount {
            get { return children.Count; }
        }

        public Transform GetChild(int index) {
            return children[index];
        }

        /// <summary>
        /// Only direct children are matched by their exact name, so a path such as "a/b" finds
        /// nothing here, unlike Unity, which follows it down the hierarchy.
        /// </summary>
        public Transform Find(string name) {
            foreach (Transform child in children) {
                if (child.name == name) return child;
            }
            return null;
        }
    }
}
