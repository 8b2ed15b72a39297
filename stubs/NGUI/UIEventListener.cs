// Stand-in for NGUI's UIEventListener and UISpriteAnimation (NGUI is not here). NGUI's camera
// sends OnClick; here the host sends it with GameObject.SendMessage.
using UnityEngine;

public class UIEventListener : MonoBehaviour {
    public delegate void VoidDelegate(GameObject go);

    public VoidDelegate onClick;

    public static UIEventListener Get(GameObject go) {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null) listener = go.AddComponent<UIEventListener>();
        return listener;
    }

    void OnClick() {
        if (onClick != null) onClick(gameObject);
    }
}

// Shows frames namePrefix + "01", "02" ... on the sprite, framesPerSecond a second, up to maxFrame.
public class UISpriteAnimation : MonoBehaviour {
    public string namePrefix = "";
    public int framesPerSecond = 30;
    public int maxFrame = 1;
    public System.Action OnComplete;
    int index;
    bool playing;
    float delta;

    public int Index {
        get { return index; }
        set { index = value; }
    }

    void Show(int frame) {
        index = frame;
        UISprite sprite = GetComponent<UISprite>();
        // NGUI takes its frames from the atlas sprites whose names start with namePrefix; this
        // stub builds the name from the prefix and a two-digit frame number.
        if (sprite != null) sprite.spriteName = namePrefix + (index + 1).ToString("00");
    }

    public bool isPlaying {
        get { return playing; }
    }

    public void Play() {
        playing = true;
    }

    public void ResetToBeginning() {
        playing = false;
        delta = 0;
        Show(0);
    }

    void Update() {
        if (!playing || framesPerSecond <= 0) return;
        delta += Time.deltaTime;
        float rate = 1f / framesPerSecond;
        while (playing && delta >= rate) {
            delta -= rate;
            if (index + 1 < maxFrame) {
                Show(index + 1);
            } else {
                playing = false;
                if (OnComplete != null) OnComplete();
            }
        }
    }
}
