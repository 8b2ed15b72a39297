// Stand-in for NGUI's tweens (NGUI is not here): UITweener, TweenHeight, TweenPosition,
// UIPlayTween and EventDelegate. Tweens run over duration seconds in Update.
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate {
    public delegate void Callback();

    public Callback callback;
    public bool oneShot;

    public EventDelegate(Callback call) {
        callback = call;
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot) {
        EventDelegate del = new EventDelegate(callback);
        del.oneShot = oneShot;
        list.Add(del);
        return del;
    }

    // Runs each delegate; one-shot ones are removed after they run.
    public static void Execute(List<EventDelegate> list) {
        foreach (EventDelegate del in list.ToArray()) {
            if (del.oneShot) list.Remove(del);
            if (del.callback != null) del.callback();
        }
    }
}

public abstract class UITweener : MonoBehaviour {
    public float duration = 1;
    public int tweenGroup;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    float factor;
    bool forward = true;

    public float tweenFactor {
        get { return factor; }
    }

    public void Play(bool forward) {
        this.forward = forward;
        enabled = true;
    }

    public void ResetToBeginning() {
        factor = forward ? 0 : 1;
        OnUpdate(factor);
    }

    /// <summary>
    /// Unlike NGUI's UITweener, there is no delay, easing curve or loop and ping-pong style: the
    /// factor moves linearly with frame time and the tween stops at either end.
    /// </summary>
    void Update() {
        float step = duration > 0 ? Time.deltaTime / duration : 1;
        factor = Mathf01(factor + (forward ? step : -step));
        OnUpdate(factor);
        if ((forward && factor >= 1) || (!forward && factor <= 0)) {
            enabled = false;
            EventDelegate.Execute(onFinished);
        }
    }

    static float Mathf01(float v) {
        return v < 0 ? 0 : (v > 1 ? 1 : v);
    }

    protected abstract void OnUpdate(float factor);
}

public class TweenHeight : UITweener {
    public int from = 100;
    public int to = 100;

    protected override void OnUpdate(float factor) {
        UIWidget w = GetComponent<UIWidget>();
        if (w != null) w.height = (int)(from + (to - from) * factor);
    }
}

public class TweenPosition : UITweener {
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor) {
        transform.localPosition = Vector3.Lerp(from, to, factor);
    }
}

public class UIPlayTween : MonoBehaviour {
    public GameObject tweenTarget;
    public int tweenGroup;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    readonly List<UITweener> playing = new List<UITweener>();

    // Plays the target's tweens of this group, then runs onFinished when they have all ended.
    public void Play(bool forward) {
        GameObject target = tweenTarget != null ? tweenTarget : gameObject;
        playing.Clear();
        // Only the target's own tweens are found here; NGUI's includeChildren option, which also
        // plays tweens on child objects, does not exist in this stub.
        foreach (UITweener tw in target.GetComponents<UITweener>()) {
            if (tw.tweenGroup != tweenGroup) continue;
            tw.Play(forward);
            playing.Add(tw);
        }
        if (playing.Count == 0) EventDelegate.Execute(onFinished);
    }

    void Update() {
        if (playing.Count == 0) return;
        foreach (UITweener tw in playing) {
            if (tw != null && tw.enabled) return;
        }
        playing.Clear();
        EventDelegate.Execute(onFinished);
    }
}
