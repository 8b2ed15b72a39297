/*
 * Turns press, drag and release into a lever pull. The pressed flag makes only a release that
 * follows a press on this object count, and it stops drags outside a press. Dragging moves the bar
 * only downward, within its travel.
 */
using UnityEngine;

/// <summary>
/// The lever: pulled down past half its travel and released, the spin starts (callback(true));
/// otherwise callback(false). Either way it springs back.
/// </summary>
public class UIDragSlotMachinesBar : MonoBehaviour {
    public float travel = 100;
    public System.Action<bool> callback;
    private Vector3 start;
    private bool pressed;

    public static UIDragSlotMachinesBar Create(GameObject go, System.Action<bool> callback) {
        UIDragSlotMachinesBar bar = go.GetComponent<UIDragSlotMachinesBar>();
        if (bar == null) {
            bar = go.AddComponent<UIDragSlotMachinesBar>();
        }
        bar.callback = callback;
        return bar;
    }

    void OnPress(bool isPressed) {
        if (isPressed) {
            start = transform.localPosition;
            pressed = true;
            return;
        }
        if (!pressed) {
            return;
        }
        pressed = false;
        // The downward distance pulled. With travel 100, a pull of 60 passes the half and gives
        // true, while exactly 50 gives false.
        float pulled = start.y - transform.localPosition.y;
        // The bar is put back before the callback, so the callback sees it at rest.
        transform.localPosition = start;
        callback(pulled > travel / 2);
    }

    void OnDrag(Vector2 delta) {
        if (!pressed) {
            return;
        }
        Vector3 pos = transform.localPosition;
        // y is kept between start.y - travel and start.y. For example, with start 0 and travel
        // 100, a bar at -90 dragged by -30 stops at -100.
        pos.y = System.Math.Min(start.y, System.Math.Max(start.y - travel, pos.y + delta.y));
        transform.localPosition = pos;
    }
}
