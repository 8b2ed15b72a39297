using UnityEngine;
using LuaInterface;

/// <summary>
/// With swapping on, a child dragged onto another swaps places with it; callback gets the two.
/// </summary>
public class UIDragSwapView : MonoBehaviour {
    public LuaFunction callback;
    private bool isEnable;

    public void SetEnable(bool enable) {
        isEnable = enable;
        for (int i = 0; i < transform.childCount; i++) {
            GameObject child = transform.GetChild(i).gameObject;
            if (child.GetComponent<Item>() == null) {
                child.AddComponent<Item>().view = this;
            }
        }
    }

    public void SwapObject(GameObject go1, GameObject go2) {
        Vector3 pos = go1.transform.localPosition;
        go1.transform.localPosition = go2.transform.localPosition;
        go2.transform.localPosition = pos;
    }

    void OnDropped(GameObject target, GameObject dragged) {
        if (!isEnable || dragged == null || dragged == target || dragged.transform.parent != transform) {
            return;
        }
        SwapObject(dragged, target);
        if (callback != null) callback.Call(dragged, target);
    }

    /// <summary>
    /// On each child: NGUI sends OnDrop to the child something was dropped on.
    /// </summary>
    public class Item : MonoBehaviour {
        public UIDragSwapView view;

        void OnDrop(GameObject dragged) {
            view.OnDropped(gameObject, dragged);
        }
    }
}
