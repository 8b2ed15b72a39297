// Stand-in for DOTween (DG.Tweening, a tween plug-in, not here): no tweens run in the stand-in,
// so there is none to kill.
using UnityEngine;

namespace DG.Tweening {
    public static class ShortcutExtensions {
        public static int DOKill(this Transform target, bool complete = false) {
            return 0;
        }
    }
}
