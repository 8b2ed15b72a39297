using System.Collections;
using UnityEngine;
using LuaInterface;

/// <summary>
/// A user's photo in its UITexture: the default picture for the sex until the photo has loaded.
/// </summary>
public class UIPhoto : MonoBehaviour {
    public Texture[] defaultPhotos;     //按性别的默认头像
    public float easeTime = 0.3f;

    public void SetPhoto(int sex, string url, LuaFunction func) {
        if (defaultPhotos.Length > 0) {
            GetComponent<UITexture>().mainTexture = defaultPhotos[System.Math.Min(System.Math.Max(sex, 0), defaultPhotos.Length - 1)];
        }
        if (!string.IsNullOrEmpty(url)) {
            LoadPhoto(url, func);
        }
    }

    public void LoadPhoto(string url, LuaFunction func) {
        StartCoroutine(UIImageLoader.LoadTexture(url, tex => {
            GetComponent<UITexture>().mainTexture = tex;
            if (func != null) func.CallOnce();
        }));
    }

    /// <summary>
    /// Shows src's photo, or the one at resUrl, flying from src's position to this one's.
    /// </summary>
    public void EasingPhoto(UIPhoto src, string resUrl, LuaFunction func) {
        Texture tex = src != null ? src.GetComponent<UITexture>().mainTexture : null;
        if (tex != null || string.IsNullOrEmpty(resUrl)) {
            GetComponent<UITexture>().mainTexture = tex;
            StartCoroutine(Ease(src, func));
        } else {
            StartCoroutine(UIImageLoader.LoadTexture(resUrl, loaded => {
                GetComponent<UITexture>().mainTexture = loaded;
                StartCoroutine(Ease(src, func));
            }));
        }
    }

    IEnumerator Ease(UIPhoto src, LuaFunction func) {
        Vector3 to = transform.localPosition;
        Vector3 from = src != null ? src.transform.localPosition : to;
        for (float t = 0; t < easeTime; t += Time.deltaTime) {
            transform.localPosition = Vector3.Lerp(from, to, t / easeTime);
            yield return null;
        }
        transform.localPosition = to;
        if (func != null) func.CallOnce();
    }
}
