using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LuaInterface;

/// <summary>
/// Loads images by url into its UITexture; an image loaded once is kept by its url.
/// </summary>
public class UIImageLoader : MonoBehaviour {
    private static Dictionary<string, Texture> images = new Dictionary<string, Texture>();

    public void SetImage(string url, LuaFunction func) {
        StartCoroutine(LoadTexture(url, tex => {
            GetComponent<UITexture>().mainTexture = tex;
            if (func != null) func.CallOnce();
        }));
    }

    public void ClearImage(string url) {
        images.Remove(url);
    }

    public void ClearMainTexture() {
        GetComponent<UITexture>().mainTexture = null;
    }

    /// <summary>
    /// The image at url, from the kept ones or loaded; null when it fails to load.
    /// </summary>
    public static IEnumerator LoadTexture(string url, Action<Texture> done) {
        Texture tex;
        if (!images.TryGetValue(url, out tex)) {
            WWW www = new WWW(url);
            yield return www;
            if (!string.IsNullOrEmpty(www.error)) {
                Debug.LogError("Load image failed:" + url + ", " + www.error);
                yield break;
            }
            tex = www.texture;
            images[url] = tex;
        }
        done(tex);
    }
}
