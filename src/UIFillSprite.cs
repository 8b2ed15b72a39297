/*
 * Counts a fill down from 1 to 0 over the given seconds, restarting on Play and resetting to full
 * on Stop.
 */
using UnityEngine;

/// <summary>
/// Counts down: the sprite's fillAmount runs from 1 to 0 over the given seconds.
/// </summary>
public class UIFillSprite : MonoBehaviour {
    private float duration;
    private float elapsed;
    private bool playing;

    public void Play(float duration) {
        this.duration = duration;
        elapsed = 0;
        playing = true;
        GetComponent<UISprite>().fillAmount = 1;
    }

    public void Stop() {
        playing = false;
        GetComponent<UISprite>().fillAmount = 1;
    }

    void Update() {
        if (!playing) {
            return;
        }
        elapsed += Time.deltaTime;
        // For a duration of 2 and 0.5s elapsed, this is 0.75. A duration of zero or less gives 0,
        // which ends the countdown on the first frame.
        float left = duration > 0 ? 1 - elapsed / duration : 0;
        GetComponent<UISprite>().fillAmount = left > 0 ? left : 0;
        // Playing stops once the fill reaches 0.
        playing = left > 0;
    }
}
