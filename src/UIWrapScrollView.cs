using UnityEngine;

/// <summary>
/// Its children are item slots, one itemSize apart downward; each shows one data index below
/// maxIndex. As the panel above scrolls, the slots are reused for the items in view.
/// </summary>
public class UIWrapScrollView : MonoBehaviour {
    public delegate void OnInitializeItem(GameObject go, int realIndex);

    public OnInitializeItem onInitializeItem;
    public int maxIndex;
    public float itemSize = 100;
    private int firstIndex;

    public void ResetChildPositions() {
        MoveItems(0);
    }

    // The UIPanel above scrolls the content: its clipOffset.y goes down by itemSize for each item.
    void Update() {
        UIPanel panel = GetComponentInParent<UIPanel>();
        if (panel == null) return;
        int first = (int)System.Math.Floor(-panel.clipOffset.y / itemSize);
        first = System.Math.Max(0, System.Math.Min(first, maxIndex - transform.childCount));
        if (first != firstIndex) MoveItems(first);
    }

    // The slots are placed at the items from first on, in view.
    void MoveItems(int first) {
        firstIndex = first;
        for (int i = 0; i < transform.childCount; i++) {
            transform.GetChild(i).localPosition = new Vector3(0, -(first + i) * itemSize, 0);
        }
        UpdateItems();
    }

    public void UpdateItems() {
        for (int i = 0; i < transform.childCount; i++) {
            GameObject item = transform.GetChild(i).gameObject;
            int realIndex = firstIndex + i;
            item.SetActive(realIndex < maxIndex);
            if (realIndex < maxIndex && onInitializeItem != null) {
                onInitializeItem(item, realIndex);
            }
        }
    }

    /// <summary>
    /// Removes the index the item shows; the later ones move up a slot.
    /// </summary>
    public void DeleteItem(Transform item) {
        for (Transform t = item; t != null; t = t.parent) {
            if (t.parent == transform) {
                maxIndex--;
                UpdateItems();
                return;
            }
        }
    }
}
