// Stand-in for NGUI's UIPanel, UIScrollView and SpringPanel (NGUI is not here). The panel's clip
// region is baseClipRegion moved by clipOffset; moving the view moves the panel's transform one
// way and clipOffset the other, as NGUI does. Drag events are kept as given; nothing is drawn.
using UnityEngine;

public class UIPanel : MonoBehaviour {
    public Vector2 clipOffset;
    public Vector4 baseClipRegion = new Vector4(0, 0, 300, 200);

    public Vector2 GetViewSize() {
        return new Vector2(baseClipRegion.z, baseClipRegion.w);
    }

    // The offset that moves the rect [min, max] into the clip region (a rect larger than the
    // region is kept covering it).
    public Vector3 CalculateConstrainOffset(Vector2 min, Vector2 max) {
        Vector2 center = new Vector2(baseClipRegion.x + clipOffset.x, baseClipRegion.y + clipOffset.y);
        return new Vector3(Constrain(min.x, max.x, center.x, baseClipRegion.z), Constrain(min.y, max.y, center.y, baseClipRegion.w), 0);
    }

    static float Constrain(float min, float max, float center, float size) {
        float areaMin = center - size / 2;
        float areaMax = center + size / 2;
        if (max - min > size) {
            float diff = max - min - size;
            areaMin -= diff;
            areaMax += diff;
        }
        float offset = 0;
        if (min < areaMin) offset += areaMin - min;
        if (max > areaMax) offset -= max - areaMax;
        return offset;
    }

    internal void Move(Vector3 delta) {
        transform.localPosition = transform.localPosition + delta;
        clipOffset = new Vector2(clipOffset.x - delta.x, clipOffset.y - delta.y);
    }
}

public class UIScrollView : MonoBehaviour {
    public delegate void OnDragNotification();

    public OnDragNotification onDragStarted;
    public OnDragNotification onDragFinished;
    public OnDragNotification onMomentumMove;
    public OnDragNotification onStoppedMoving;
    public Vector3 currentMomentum = Vector3.zero;
    public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;

    public UIPanel panel {
        get { return GetComponent<UIPanel>(); }
    }

    // The widgets under the view, in its own space.
    public Bounds bounds {
        get {
            bool any = false;
            Vector3 min = Vector3.zero, max = Vector3.zero;
            foreach (Transform child in AllChildren(transform)) {
                UIWidget w = child.GetComponent<UIWidget>();
                if (w == null) continue;
                Vector3 pos = Vector3.zero;
                for (Transform t = child; t != transform; t = t.parent) pos = pos + t.localPosition;
                Vector3 lo = new Vector3(pos.x - w.pivotOffset.x * w.width, pos.y - w.pivotOffset.y * w.height);
                Vector3 hi = new Vector3(lo.x + w.width, lo.y + w.height);
                if (!any || lo.x < min.x) min.x = lo.x;
                if (!any || lo.y < min.y) min.y = lo.y;
                if (!any || hi.x > max.x) max.x = hi.x;
                if (!any || hi.y > max.y) max.y = hi.y;
                any = true;
            }
            return new Bounds((min + max) * 0.5f, max - min);
        }
    }

    static System.Collections.Generic.List<Transform> AllChildren(Transform root) {
        var all = new System.Collections.Generic.List<Transform>();
        for (int i = 0; i < root.childCount; i++) {
            all.Add(root.GetChild(i));
            all.AddRange(AllChildren(root.GetChild(i)));
        }
        return all;
    }

    public bool shouldMoveVertically {
        get { return bounds.size.y > panel.baseClipRegion.w; }
    }

    // Moves the view so that the content's contentPivot point sits on the same point of the clip region.
    public void ResetPosition() {
        UIPanel p = panel;
        Bounds b = bounds;
        Vector2 pv = UIWidget.GetPivotOffset(contentPivot);
        Vector4 clip = p.baseClipRegion;
        Vector3 contentPoint = new Vector3(b.min.x + pv.x * b.size.x, b.min.y + pv.y * b.size.y);
        Vector3 regionPoint = new Vector3(clip.x + p.clipOffset.x + (pv.x - 0.5f) * clip.z, clip.y + p.clipOffset.y + (pv.y - 0.5f) * clip.w);
        p.Move(regionPoint - contentPoint);
    }

    // No scroll bars in the stand-in.
    public void UpdateScrollbars() {
    }
}

public class SpringPanel : MonoBehaviour {
    public Vector3 target;
    public float strength = 10;

    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength) {
        SpringPanel sp = go.GetComponent<SpringPanel>();
        if (sp == null) sp = go.AddComponent<SpringPanel>();
        sp.target = pos;
        sp.strength = strength;
        sp.enabled = true;
        return sp;
    }

    // Springs the panel's transform toward target, then stops there.
    void Update() {
        Vector3 before = transform.localPosition;
        Vector3 after = Vector3.Lerp(before, target, strength * Time.deltaTime);
        Vector3 left = target - after;
        if (left.x * left.x + left.y * left.y + left.z * left.z < 0.0001f) {
            after = target;
            enabled = false;
        }
        UIPanel panel = GetComponent<UIPanel>();
        if (panel != null) panel.Move(after - before); else transform.localPosition = after;
    }
}
