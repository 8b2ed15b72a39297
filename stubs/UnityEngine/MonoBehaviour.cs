// Stand-in for Unity's MonoBehaviour and coroutines (Unity is not here). Messages (Awake, Start,
// Update, OnDestroy ...) are found by name at any access level; Host runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    public class MonoBehaviour : Behaviour {
        internal bool awoken;
        internal bool started;

        internal void Wake() {
            if (awoken) return;
            awoken = true;
            Host.Send(this, "Awake");
        }

        public Coroutine StartCoroutine(IEnumerator routine) {
            Coroutine c = new Coroutine(this, routine);
            c.Resume();
            if (!c.isDone) Host.coroutines.Add(c);
            return c;
        }

        public void StopAllCoroutines() {
            Host.coroutines.RemoveAll(c => c.owner == this);
        }

        public void Invoke(string methodName, float time) {
            Host.invokes.Add(new Host.Invocation { target = this, method = methodName, due = Time.time + time });
        }

        public void CancelInvoke(string methodName) {
            Host.invokes.RemoveAll(i => i.target == this && i.method == methodName);
        }
    }

    public class YieldInstruction {
    }

    public sealed class WaitForEndOfFrame : YieldInstruction {
    }

    // Something a coroutine can wait for until it is done (WWW, AsyncOperation).
    internal interface IPending {
        bool isDone { get; }
    }

    public sealed class Coroutine : YieldInstruction, IPending {
        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waitingOn;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) {
            this.owner = owner;
            stack.Push(routine);
        }

        public bool isDone {
            get { return stack.Count == 0; }
        }

        // Runs on to the next yield that waits for a later frame. A yielded IEnumerator runs in
        // place; an exception is logged and ends only this coroutine.
        internal void Resume() {
            IPending pending = waitingOn as IPending;
            if (pending != null && !pending.isDone) return;
            waitingOn = null;
            try {
                while (stack.Count > 0) {
                    IEnumerator top = stack.Peek();
                    if (!top.MoveNext()) {
                        stack.Pop();
                        continue;
                    }
                    IEnumerator nested = top.Current as IEnumerator;
                    if (nested != null) {
                        stack.Push(nested);
                        continue;
                    }
                    waitingOn = top.Current;
                    return;
                }
            } catch (Exception e) {
                Debug.LogError(e.ToString());
                stack.Clear();
            }
        }
    }
}
