using UnityEngine;

/// <summary>
/// Shows a page in the device's web view; the device's message on closing calls back once.
/// </summary>
public class UIWebView : MonoBehaviour {
    public delegate void CloseViewDelegate();

    private CloseViewDelegate onClosed;

    public static UIWebView Create(CloseViewDelegate onClosed) {
        GameObject go = new GameObject("UIWebView");
        UIWebView webView = go.AddComponent<UIWebView>();
        webView.onClosed = onClosed;
        return webView;
    }

    public void OpenWebView(string url, int top, int bottom) {
        Application.OpenURL(url);
    }

    //设备关闭网页时发来的消息
    void OnWebViewClosed(string message) {
        CloseViewDelegate closed = onClosed;
        onClosed = null;
        if (closed != null) {
            closed();
        }
        Destroy(gameObject);
    }
}
