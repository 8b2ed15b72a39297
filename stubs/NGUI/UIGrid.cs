// Stand-in for NGUI's UIGrid and UIWrapContent (NGUI is not here): they lay their children out
// in cells; nothing is drawn.
using UnityEngine;

public class UIGrid : MonoBehaviour {
    public enum Arrangement {
        Horizontal,
        Vertical
    }

    public Arrangement arrangement = Arrangement.Horizontal;
    public float cellWidth = 200;
    public float cellHeight = 200;

    // Active children in a line, one cell apart, from the grid's origin.
    public void Reposition() {
        int index = 0;
        for (int i = 0; i < transform.childCount; i++) {
            Transform child = transform.GetChild(i);
            if (!child.gameObject.activeSelf) continue;
            child.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(index * cellWidth, 0, child.localPosition.z)
                : new Vector3(0, -index * cellHeight, child.localPosition.z);
            index++;
        }
    }
}

public class UIWrapContent : MonoBehaviour {
    public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

    public OnInitializeItem onInitializeItem;
    public int itemSize = 100;
    public int minIndex;
    public int maxIndex;

    // Children sorted by name, laid out one item apart downward and each filled again.
    public void SortAlphabetically() {
        transform.children.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
        for (int i = 0; i < transform.childCount; i++) {
            Transform child = transform.GetChild(i);
            child.localPosition = new Vector3(0, -i * itemSize, 0);
            bool inRange = minIndex == maxIndex || (i >= minIndex && i <= maxIndex);
            if (onInitializeItem != null && inRange) onInitializeItem(child.gameObject, i, i);
        }
    }
}
