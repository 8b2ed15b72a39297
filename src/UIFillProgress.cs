/*
 * Each frame moves fillAmount toward the target by speed × deltaTime. When it is within one step
 * it snaps to the target, stops, and calls the callback a single time.
 */
using UnityEngine;
using LuaInterface;

/// <summary>
/// Runs the sprite's fillAmount to a value over the following frames, then calls back once.
/// </summary>
public class UIFillProgress : MonoBehaviour {
    public float speed = 1f;    //每秒填充量

    private UISprite sprite;
    private float target;
    private bool running;
    private LuaFunction callback;

    /// <summary>
    /// Calling again replaces the target and the callback; a callback still pending is never
    /// called.
    /// </summary>
    public void StartProgress(float value, LuaFunction func) {
        sprite = GetComponent<UISprite>();
        target = value;
        callback = func;
        running = true;
    }

    void Update() {
        if (!running) {
            return;
        }
        float step = speed * Time.deltaTime;
        float left = target - sprite.fillAmount;
        // With speed 1 and a frame of 0.02s, a fill of 0.5 going to 0.51 is within the step and
        // snaps at once.
        if (System.Math.Abs(left) > step) {
            sprite.fillAmount += left > 0 ? step : -step;
            return;
        }
        sprite.fillAmount = target;
        running = false;
        if (callback != null) {
            LuaFunction func = callback;
            // The callback is cleared before it is called, so a StartProgress made inside it keeps
            // its new callback.
            callback = null;
            func.CallOnce();
        }
    }
}
