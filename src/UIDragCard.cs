using UnityEngine;

/// <summary>
/// The drag handler of a card: pressing, dragging and releasing move it and report the state.
/// </summary>
public class UIDragCard : MonoBehaviour {
    public const int Press = 0;
    public const int Drag = 1;
    public const int Release = 2;

    public System.Action<int> callback;

    public static UIDragCard Create(GameObject go, System.Action<int> callback) {
        UIDragCard card = go.GetComponent<UIDragCard>();
        if (card == null) {
            card = go.AddComponent<UIDragCard>();
        }
        card.callback = callback;
        return card;
    }

    public void Destroy(bool destroy) {
        Destroy(this);
        if (destroy) {
            Destroy(gameObject);
        }
    }

    void OnPress(bool pressed) {
        callback(pressed ? Press : Release);
    }

    void OnDrag(Vector2 delta) {
        transform.localPosition = transform.localPosition + delta;
        callback(Drag);
    }
}
