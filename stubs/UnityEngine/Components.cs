// Stand-ins for Unity's LineRenderer, Animator, ParticleSystem and script attributes (Unity is not here): each
// keeps the state it is given; nothing is drawn or animated.
using System;

namespace UnityEngine {
    public class LineRenderer : Component {
        Vector3[] positions = new Vector3[0];

        public Color startColor { get; set; }
        public Color endColor { get; set; }

        public int positionCount {
            get { return positions.Length; }
            set { Array.Resize(ref positions, value); }
        }

        public void SetPosition(int index, Vector3 position) {
            positions[index] = position;
        }

        public Vector3 GetPosition(int index) {
            return positions[index];
        }
    }

    public class Animator : Behaviour {
        string state;

        public void Play(string stateName) {
            state = stateName;
        }

        /// <summary>
        /// layerIndex is ignored, and the last name given to Play counts at once, while in Unity
        /// the new state shows only from the next update.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) {
            return new AnimatorStateInfo(state);
        }
    }

    public struct AnimatorStateInfo {
        readonly string state;

        internal AnimatorStateInfo(string state) {
            this.state = state;
        }

        /// <summary>
        /// Only an exact match of the string given to Play counts, whereas Unity also accepts the
        /// full path with the layer name.
        /// </summary>
        public bool IsName(string name) {
            return state == name;
        }
    }

    public class ParticleSystem : Component {
        public bool isPlaying { get; private set; }

        public void Play() {
            isPlaying = true;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute {
        public Type m_Type0;

        public RequireComponent(Type requiredComponent) {
            m_Type0 = requiredComponent;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute {
    }
}
