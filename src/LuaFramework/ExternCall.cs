/*
 * Exposes native services to Lua scripts: Facebook login, invites, sharing and analytics, Android
 * activity methods reached through JNI, AppsFlyer and Bugly tracking, and signed HTTP reports.
 * Results return to Lua in one of three ways: as return values, by calling a LuaFunction with a
 * status code and a payload, or, for the web view, as a "name#payload" string routed through
 * ExternCallLua into the External Lua module. Create must run first, because the web view callback
 * and the report coroutines go through the static _instance component. Each Facebook call first
 * passes through InitFacebook so the SDK is initialized before use.
 */
using UnityEngine;
using System.Collections.Generic;
using LuaInterface;
using System;
using System.IO;
using System.Collections;
using System.Text;
using Facebook.Unity;

namespace LuaFramework {

    public class ExternCall : MonoBehaviour {

        private const string LuaFile = "External";
        private static ExternCall _instance;

        /// <summary>
        /// Status codes passed as the first argument to the LuaFunction callbacks of login, invite
        /// and share; 0 means success.
        /// </summary>
        private const int Init_Failed = 1;
        private const int FB_Cancel = 2;
        private const int FB_Failed = 3;
        private const int FB_Success = 0;


        private static HideUnityDelegate OnHideUnityDelegate;
        private static System.Action OnActiveActionRequest;
        private static UIWebView.CloseViewDelegate OnClosedWebViewRequest;

        /// <summary>
        /// Reuses an ExternCall already on go or adds one, so a second call adds no second
        /// component. The result becomes the instance that runs coroutines and web view callbacks.
        /// </summary>
        public static void Create(GameObject go) {
            _instance = go.GetComponent<ExternCall>();
            if (_instance == null) {
                _instance = go.AddComponent<ExternCall>();
            }
        }

        /// <summary>
        /// Calls the named function in the External Lua module through Util.CallMethod and returns
        /// whatever it yields.
        /// </summary>
        public static object[] CallLua(string func, params object[] args) {
            return Util.CallMethod(LuaFile, func, args);
        }

        /// <summary>
        /// Splits on '#' into a function name and at most one string argument:
        /// "WebViewResult#{\"code\":0}" calls WebViewResult with "{\"code\":0}". Text without '#'
        /// calls the function with no arguments, and anything after a second '#' is dropped.
        /// </summary>
        public void ExternCallLua(string str) {
            string[] results = str.Split('#');
            if (results.Length > 1) {
                CallLua(results[0], results[1]);
            }
            else {
                CallLua(results[0]);
            }
        }

        /// <summary>
        /// Facebook
        /// </summary>
        public static void InitFacebook(System.Action callback) {
            // When the SDK is not yet initialized, the callback runs from FB.Init's completion
            // handler; otherwise it runs at once. The second handler only logs when the SDK
            // reports the game being shown or hidden. Callers check FB.IsInitialized again inside
            // the callback so that a failed start is reported as Init_Failed.
            if (!FB.IsInitialized) {
                FB.Init(() => {
                    callback();
                }, (bool isGameShown) => {
                    Util.Log("Resume or Pause the game:" + isGameShown);
                });
            }
            else {
                callback();
            }
        }

        /// <summary>
        /// Requests the public_profile and email read permissions and reports to func with one of
        /// the status codes. The checks run in the order null, error, cancel, empty raw result, so
        /// a cancelled result that also carries error text is reported as FB_Failed. On success
        /// func receives the raw JSON result.
        /// </summary>
        public static void LoginFacebook(LuaFunction func) {
            InitFacebook(() => {
                if (FB.IsInitialized) {
                    FB.ActivateApp();
                    List<string> perms = new List<string>() { "public_profile", "email" };
                    FB.LogInWithReadPermissions(perms, delegate (ILoginResult result) {
                        if (result == null) {
                            Util.LogError("FB login failed:Result is null");
                            func.Call(FB_Failed, "Result is null");
                        }
                        else if (!string.IsNullOrEmpty(result.Error)) {
                            Util.LogError("FB login Error:" + result.Error);
                            func.Call(FB_Failed, result.Error);
                        }
                        else if (result.Cancelled) {
                            Util.Log("User canceled login");
                            func.Call(FB_Cancel, "Login canceled!");
                        }
                        else if (string.IsNullOrEmpty(result.RawResult)) {
                            Util.LogError("FB login exception:RawResult is empty!");
                            func.Call(FB_Failed, "RawResult is empty!");
                        }
                        else {
                            Util.Log("User login success!");
                            func.Call(FB_Success, result.RawResult);
                        }
                    });

                }
                else {
                    Util.LogError("Failed to Initialize the Facebook SDK");
                    func.Call(Init_Failed, "Init FB failed!");
                }
            });
        }

        public static void LogoutFacebook() {
            FB.LogOut();
        }

        public static void InviteFbFriends(string message, LuaFunction func) {
            InitFacebook(() => {
                if (FB.IsInitialized) {
                    FB.ActivateApp();
                    // The app_non_users filter limits the request dialog to friends who do not use
                    // the app yet.
                    List<object> filters = new List<object>() { "app_non_users" };
                    FB.AppRequest(
                        message: message,
                        filters: filters,
                        callback: delegate (IAppRequestResult result) {
                            if (result == null) {
                                Util.LogError("FB invite failed:Result is null");
                                func.Call(FB_Failed, "Result is null");
                            }
                            else if (!string.IsNullOrEmpty(result.Error)) {
                                Util.LogError("FB invite Error:" + result.Error);
                                func.Call(FB_Failed, result.Error);
                            }
                            else if (result.Cancelled) {
                                Util.Log("User canceled invite");
                                func.Call(FB_Cancel, "Login canceled!");
                            }
                            else if (string.IsNullOrEmpty(result.RawResult)) {
                                Util.LogError("FB invite exception:RawResult is empty!");
                                func.Call(FB_Failed, "RawResult is empty!");
                            }
                            else {
                                Util.Log("User invite success!");
                                func.Call(FB_Success, result.RawResult);
                            }
                        }
                    );
                }
                else {
                    Util.LogError("Failed to Initialize the Facebook SDK");
                    func.Call(Init_Failed, "Init FB failed!");
                }
            });
        }

        /// <summary>
        /// Follows the same flow as the filter overload, but sends the request to the given
        /// recipients instead of letting the user pick from a filtered list.
        /// </summary>
        public static void InviteFbFriends(string message, string[] to, LuaFunction func) {
            InitFacebook(() => {
                if (FB.IsInitialized) {
                    FB.ActivateApp();
                    FB.AppRequest(
                        message: message,
                        to: to,
                        callback: delegate (IAppRequestResult result) {
                            if (result == null) {
                                Util.LogError("FB invite failed:Result is null");
                                func.Call(FB_Failed, "Result is null");
                            }
                            else if (!string.IsNullOrEmpty(result.Error)) {
                                Util.LogError("FB invite Error:" + result.Error);
                                func.Call(FB_Failed, result.Error);
                            }
                            else if (result.Cancelled) {
                                Util.Log("User canceled invite");
                                func.Call(FB_Cancel, "Login canceled!");
                            }
                            else if (string.IsNullOrEmpty(result.RawResult)) {
                                Util.LogError("FB invite exception:RawResult is empty!");
                                func.Call(FB_Failed, "RawResult is empty!");
                            }
                            else {
                                Util.Log("User invite success!");
                                func.Call(FB_Success, result.RawResult);
                            }
                        }
                    );
                }
                else {
                    Util.LogError("Failed to Initialize the Facebook SDK");
                    func.Call(Init_Failed, "Init FB failed!");
                }
            });
        }

        /// <summary>
        /// Runs a Graph API GET for query. Unlike the other Facebook calls, func receives a single
        /// argument: the raw JSON on success, or null for a failed request or a failed
        /// initialization.
        /// </summary>
        public static void GetFBUserInfo(string query, LuaFunction func) {
            InitFacebook(() => {
                if (FB.IsInitialized) {
                    FB.ActivateApp();
                    FB.API(query, HttpMethod.GET, delegate (IGraphResult result) {
                        if (result != null && !string.IsNullOrEmpty(result.RawResult)) {
                            func.Call(result.RawResult);
                        }
                        else {
                            Util.LogError("Get user info failed:" + (result != null ? result.Error : "Result is null"));
                            func.Call(null);
                        }
                    });
                }
                else {
                    Util.LogError("Failed to Initialize the Facebook SDK");
                    func.Call(null);
                }
            });
        }

        public static void FBShare(string appUrl, string title, string content, string photoUrl, LuaFunction func) {
            // The Uri is built before initialization, so a malformed appUrl throws to the caller
            // and func is never called. The share passes null for the photo field.
            System.Uri game = new System.Uri(appUrl);

            InitFacebook(() => {
                if (FB.IsInitialized) {
                    FB.ActivateApp();
                    FB.ShareLink(game, title, content, null, delegate (IShareResult result) {
                        if (result == null) {
                            Util.LogError("FB share failed:Result is null");
                            func.Call(FB_Failed, "Result is null");
                        }
                        else if (!string.IsNullOrEmpty(result.Error)) {
                            Util.LogError("FB share Error:" + result.Error);
                            func.Call(FB_Failed, result.Error);
                        }
                        else if (result.Cancelled) {
                            Util.Log("User canceled share");
                            func.Call(FB_Cancel, "Login canceled!");
                        }
                        else if (string.IsNullOrEmpty(result.RawResult)) {
                            Util.LogError("FB share exception:RawResult is empty!");
                            func.Call(FB_Failed, "RawResult is empty!");
                        }
                        else {
                            Util.Log("User share success!");
                            func.Call(FB_Success, result.RawResult);
                        }
                    });
                }
                else {
                    Util.LogError("Failed to Initialize the Facebook SDK");
                    func.Call(Init_Failed, "Init FB failed!");
                }
            });
        }

        public static void LogActiveApp() {
            InitFacebook(() => {
                FB.ActivateApp();
            });
        }

        /// <summary>
        /// Without eventKey only the event name is logged. Otherwise one parameter,
        /// eventKey=eventValue, is attached; eventValue defaults to "1" and the event's value to
        /// sum is fixed at 1.
        /// </summary>
        public static void LogFBEvent(string eventName, string eventKey, string eventValue) {
            InitFacebook(() => {
                if (string.IsNullOrEmpty(eventKey)) {
                    FB.LogAppEvent(eventName);
                }
                else {
                    if (string.IsNullOrEmpty(eventValue)) {
                        eventValue = "1";
                    }
                    var parameters = new Dictionary<string, object>();
                    parameters.Add(eventKey, eventValue);
                    FB.LogAppEvent(eventName, 1f, parameters);
                }
            });
        }

        public static void LogFBEvent(string eventName, float eventValue) {
            InitFacebook(() => {
                FB.LogAppEvent(eventName, eventValue);
            });
        }

        public static void LogFBPurchase(float purchase, string currency) {
            InitFacebook(() => {
                FB.LogPurchase(purchase, currency);
            });
        }

        /// <summary>
        /// Google/Apple Pay
        /// </summary>
        private static T Call<T>(string methodName, params object[] args) {
            // Looks up Unity's current Android activity on every call and invokes the named Java
            // method on it, returning its result as T. This path needs the Android player.
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            return jo.Call<T>(methodName, args);
        }

        private static void Call(string methodName, params object[] args) {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call(methodName, args);
        }

        /// <summary>
        /// Makes a two-step call: mgrGetter is invoked on the activity to obtain a manager object,
        /// then mgrMethod is invoked on that object with args. For example,
        /// CallMgr("getIabManager", "queryInventory", json) calls
        /// activity.getIabManager().queryInventory(json).
        /// </summary>
        private static void CallMgr(string mgrGetter, string mgrMethod, params object[] args) {
            AndroidJavaObject mgrObj = Call<AndroidJavaObject>(mgrGetter);
            mgrObj.Call(mgrMethod, args);            
        }

        public static void InitGooglePay() {
            Util.Log("Google pay initialize!");
            CallMgr("getIabManager", "initialize");
        }

        public static void UnInitGooglePay() {
            Util.Log("Google pay uninitialize!");
            CallMgr("getIabManager", "uninitialize");
        }

        public static void QueryInventory(string json) {
            Util.Log(json);
            CallMgr("getIabManager", "queryInventory", json);
        }

        /// <summary>
        /// Uses the same two-step lookup as CallMgr, but returns the string that getPrice gives for
        /// sku.
        /// </summary>
        public static string GetGLPrice(string sku) {
            AndroidJavaObject mgrObj = Call<AndroidJavaObject>("getIabManager");
            return mgrObj.Call<string>("getPrice", sku);
        }

        public static void PayGoogle(string json) {
            Util.Log(json);
            CallMgr("getIabManager", "payByGoogle", json);
        }

        /// <summary>
        /// The iOS payment entry points only log their input, and GetIOSPrice always returns an
        /// empty string.
        /// </summary>
        public static void InitApplePay() {
            Util.Log("Apple pay initialize!");
        }

        public static string GetIOSPrice(string sku) {
            return string.Empty;
        }

        public static void QueryProducts(string json) {
            Util.Log(json);
        }

        public static void PayApple(string json) {
            Util.Log(json);
        }

        public static void DoWithMimo(string json) {
            Util.Log(json);
            CallMgr("getMimopayManager", "doMimopay", json);
        }

        /// <summary>
        /// http and https addresses open in the in-game web view; any other scheme goes to
        /// Util.OpenURL. When the web view closes, its callback sends WebViewResult with {"code":0}
        /// to Lua through _instance, so Create must have run.
        /// </summary>
        public static void DoWithWebView(string url) {
            if (url.StartsWith("http:") || url.StartsWith("https:")) {
                UIWebView webView = UIWebView.Create(() => {
                    _instance.ExternCallLua("WebViewResult#{\"code\":0}");
                });
                webView.OpenWebView(url, 0, 0);
            }
            else {
                Util.OpenURL(url);
            }
        }

        public static void OpenCamera() {
            Util.Log("Select photo use camera");
            CallMgr("getPhotoManager", "openCamera");
        }

        public static void OpenImages() {            
            Util.Log("Select photo from image");
            CallMgr("getPhotoManager", "openImages");
        }

        public static string GetUUID() {
            return Call<string>("getUUID");
        }

        public static string GetIMSI() {
            return Call<string>("getIMSI");
        }

        public static void OpenFacebook(string url) {
            Call("openFacebook", url);
        }

        public static void OpenApplication(string url) {
            Call("openApplication", url);
        }

        public static void OpenSmsView(string message) {
            Call("openSmsView", message);
        }

        /// <summary>
        /// The path is returned at once, while Unity writes the PNG later in the frame, so the file
        /// may not exist yet when the caller reads it.
        /// </summary>
        public static string CaptureScreenshot() {
            ScreenCapture.CaptureScreenshot(Application.persistentDataPath + "/CaptureScreenshot.png");
            return Application.persistentDataPath + "/CaptureScreenshot.png";
        }

        public static void OpenShareView(string title, string message, string url) {
            Call("openShareView", title, message, url);
        }

        public static void OpenShareView(string title, string message) {
            Call("openShareView", title, message, string.Empty);
        }

        /// <summary>
        /// Only appends a suffix to host: "example.com" becomes "example.com&amp;&amp;ipv4". No
        /// lookup is performed.
        /// </summary>
        public static string GetIPAddress(string host) {
            return host + "&&ipv4";
        }

        /// <summary>
        /// The string form goes to both Facebook and AppsFlyer; the float form below goes to
        /// Facebook only.
        /// </summary>
        public static void LogEvent(string eventName, string eventKey, string eventValue) {
            LogFBEvent(eventName, eventKey, eventValue);
            LogAFEvent(eventName, eventKey, eventValue);
        }

        public static void LogEvent(string eventName, float eventValue) {
            LogFBEvent(eventName, eventValue);
        }

        public static void LogPurchase(float purchase, string currency) {
            
        }

        /// <summary>
        /// An empty key falls back to the event name and an empty value to "1", so
        /// LogAFEvent("level_up", "", "") sends {"level_up": "1"}.
        /// </summary>
        public static void LogAFEvent(string eventName, string eventKey, string eventValue) {
            
            if (string.IsNullOrEmpty(eventKey)) {
                eventKey = eventName;
            }
            if (string.IsNullOrEmpty(eventValue)) {
                eventValue = "1";
            }
            var parameters = new Dictionary<string, string>();
            parameters.Add(eventKey, eventValue);
            AppsFlyer.trackRichEvent(eventName, parameters);
        }

        public static void LogAFPurchase(float purchase, string currency) {
            // Quantity is fixed at 1. InvariantCulture keeps a dot as the decimal mark, so 4.99 is
            // sent as "4.99" whatever the device locale.
            var parameters = new Dictionary<string, string>();
            parameters.Add("af_currency", currency);
            parameters.Add("af_revenue", purchase.ToString(System.Globalization.CultureInfo.InvariantCulture));
            parameters.Add("af_quantity", "1");
            AppsFlyer.trackRichEvent("af_purchase", parameters);
        }

        /// <summary>
        /// Returns the attribution string held in the static AppsFlyerTrackerCallbacks.strAttribute
        /// field.
        /// </summary>
        public static string GetAttribute() {
            return AppsFlyerTrackerCallbacks.strAttribute;
        }

        /// <summary>
        /// Tags both Bugly crash reports and AppsFlyer events with the same user id.
        /// </summary>
        public static void SetSdkUserId(string userId) {
            BuglyAgent.SetUserId(userId);

            AppsFlyer.setCustomerUserID(userId);
        }

        public static void LogCashtreeEvent(string eventName, string eventValue) {
        }

        public static void LogCashtreeGame(string result, string value) {
        }

        /// <summary>
        /// Does nothing when no report URL is configured. The payload is the fixed platform field,
        /// the user id and the message joined by '-'. The signature is the MD5 of ReportErrorKey
        /// followed by that payload, and the upload runs as a coroutine on _instance.
        /// </summary>
        public static void ReportError(string message) {
            if (string.IsNullOrEmpty(AppConst.ReportErrorUrl)) {
                return;
            }

            var data = string.Format("{0}-{1}-{2}", "YOUR_PLATFORM_ID", AppConst.UserId, message);
            var sign = Util.md5(AppConst.ReportErrorKey + data);
            _instance.StartCoroutine(DoReport(sign, data));
        }

        /// <summary>
        /// Posts sign and data as form fields and waits for the request to finish. An empty error
        /// string counts as success, and either way the outcome is only logged.
        /// </summary>
        static System.Collections.IEnumerator DoReport(string sign, string data) {
            WWWForm form = new WWWForm();
            form.AddField("sign", sign);
            form.AddField("data", data);
            WWW www = new WWW(AppConst.ReportErrorUrl, form);
            yield return www;
            if (string.IsNullOrEmpty(www.error)) {
                Util.Log("Report success:" + data);
            }
            else {
                Util.LogError("Report failure:" + www.error + ",  " + data);
            }
        }

        /// <summary>
        /// The text is encoded with Encoding.Default, which depends on the platform, and then as
        /// Base64. The signature is the MD5 of ReportKey plus the Base64 text, not the raw data.
        /// </summary>
        public static void ReportEvent(string data) {
            byte[] bytes = Encoding.Default.GetBytes(data);
            string param = Convert.ToBase64String(bytes);
            var sign = Util.md5(AppConst.ReportKey + param);
            _instance.StartCoroutine(DoEvent(sign, param));
        }

        /// <summary>
        /// Does the same form post as DoReport but to ReportUrl, and logs the Base64 payload.
        /// </summary>
        static System.Collections.IEnumerator DoEvent(string sign, string data) {
            WWWForm form = new WWWForm();
            form.AddField("sign", sign);
            form.AddField("data", data);
            WWW www = new WWW(AppConst.ReportUrl, form);
            yield return www;
            if (string.IsNullOrEmpty(www.error)) {
                Util.Log("Event success:" + data);
            }
            else {
                Util.LogError("Event failure:" + www.error + ",  " + data);
            }
        }
    }
}
