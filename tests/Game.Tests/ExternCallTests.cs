/*
 * Calls the static ExternCall entry points against an app running the probe Lua script and checks
 * what reaches Lua and the recording SDK classes. Each Lua callback records its tag and arguments,
 * and Log returns and empties that record, so each check sees only the calls since the last Log.
 * FB.Calls, AppsFlyer.Events and AndroidJavaObject.Calls are static lists, cleared in the
 * constructor so one test's calls never show in another; FB.Answer picks the Result each Facebook
 * call hands back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Facebook.Unity;
using LuaFramework;
using UnityEngine;
using Xunit;

public class ExternCallTests : IDisposable {
    /// <summary>
    /// The probe is extended with an External table whose Func and WebViewResult are recorders
    /// tagged func and web.
    /// </summary>
    readonly GameObject app = TestData.StartApp("lua/lua.res/T.lua", LuaBehaviourTests.Probe +
        "\nExternal = { Func = T.rec('func'), WebViewResult = T.rec('web') }");
    readonly ExternCall extern_;

    public ExternCallTests() {
        // Loads module T, and with it External, before any call that reaches Lua.
        Facade.Instance.GetManager<LuaManager>().DoFile("T");
        extern_ = app.GetComponent<ExternCall>();
        FB.Calls.Clear();
        AppsFlyer.Events.Clear();
        AndroidJavaObject.Calls.Clear();
    }

    public void Dispose() {
        TestData.StopApp(app);
    }

    static string Log() {
        return (string)Util.CallMethod("T", "Log")[0];
    }

    static LuaInterface.LuaFunction Rec(string tag) {
        return TestData.Fn("T", "rec", tag);
    }

    [Fact]
    public void ExternCallLuaAndTheWebViewReachExternal() {
        // Text before # names the External function and the rest is passed as its one argument;
        // without # the function runs with no argument.
        extern_.ExternCallLua("Func#arg");
        extern_.ExternCallLua("Func");
        Assert.Equal("func,arg;func", Log());

        ExternCall.DoWithWebView("https://example.invalid/pay");
        GameObject web = GameObject.Find("UIWebView");
        // Closing the view hands External.WebViewResult a JSON code of 0 and destroys the
        // UIWebView object.
        web.SendMessage("OnWebViewClosed", "");
        Assert.Equal("web,{\"code\":0}", Log());
        Assert.True(web == null);

        var logs = new List<string>();
        Application.LogCallback keep = (text, stack, type) => logs.Add(text);
        Application.logMessageReceived += keep;
        ExternCall.DoWithWebView("market://details");
        Application.logMessageReceived -= keep;
        Assert.Contains("Application.OpenURL: market://details", logs);
    }

    [Fact]
    public void FacebookAnswersReachTheCallbackAsCodes() {
        var answers = new[] {
            new Result { RawResult = "ok" }, new Result { Cancelled = true }, new Result { Error = "bad" },
            new Result { RawResult = "" }, null
        };
        foreach (Result answer in answers) {
            FB.Answer = answer;
            ExternCall.LoginFacebook(Rec("login"));
        }
        // The login callback gets a code and a text: 0 and the raw result on success, 2 when
        // cancelled, and 3 for an error, an empty raw result or a null result, each with its own
        // message.
        Assert.Equal("login,0,ok;login,2,Login canceled!;login,3,bad;login,3,RawResult is empty!;login,3,Result is null", Log());

        FB.Answer = answers[0];
        ExternCall.InviteFbFriends("hi", Rec("invite"));
        ExternCall.InviteFbFriends("hi", new[] { "7" }, Rec("invite"));
        ExternCall.FBShare("https://example.invalid/", "t", "c", "", Rec("share"));
        ExternCall.GetFBUserInfo("/me", Rec("info"));
        FB.Answer = answers[2];
        ExternCall.GetFBUserInfo("/me", Rec("info"));
        // Invites and shares answer like a login with code 0; user info passes only the raw
        // result, and after an error its callback runs with no value.
        Assert.Equal("invite,0,ok;invite,0,ok;share,0,ok;info,ok;info", Log());

        FB.Calls.Clear();
        ExternCall.LogoutFacebook();
        ExternCall.LogActiveApp();
        ExternCall.LogFBEvent("ev", "", "");
        ExternCall.LogFBEvent("ev", "k", "");
        ExternCall.LogFBEvent("ev", 2.5f);
        ExternCall.LogFBPurchase(1.5f, "USD");
        // An event with an empty key has an empty value and no parameters; a key with an empty
        // value gives value 1 and the parameter [k, 1]; a float becomes the event's value.
        Assert.Equal(new[] { "LogOut", "ActivateApp", "LogAppEvent ev  ", "LogAppEvent ev 1 [k, 1]", "LogAppEvent ev 2.5 ", "LogPurchase 1.5 USD" }, FB.Calls);
    }

    [Fact]
    public void AnalyticsEventsReachFacebookAppsFlyerAndBugly() {
        ExternCall.LogEvent("win", "chips", "10");
        ExternCall.LogAFEvent("open", "", "");
        ExternCall.LogAFPurchase(1.5f, "USD");
        Assert.Equal("LogAppEvent win 1 [chips, 10]", FB.Calls[0]);
        // LogEvent reaches both Facebook, with value 1, and AppsFlyer; an AppsFlyer event with an
        // empty key uses its own name as key with value 1, and a purchase sends currency, revenue
        // and a quantity of 1.
        Assert.Equal(new[] { "win [chips, 10]", "open [open, 1]", "af_purchase [af_currency, USD],[af_revenue, 1.5],[af_quantity, 1]" }, AppsFlyer.Events);
        ExternCall.SetSdkUserId("u9");
        Assert.Equal("u9", BuglyAgent.UserId);
        // One call sets the user id in both Bugly and AppsFlyer.
        Assert.Equal("u9", AppsFlyer.CustomerUserId);
        AppsFlyerTrackerCallbacks.strAttribute = "organic";
        Assert.Equal("organic", ExternCall.GetAttribute());
    }

    [Fact]
    public void DeviceCallsReachTheAndroidStandIn() {
        ExternCall.InitGooglePay();
        ExternCall.PayGoogle("{}");
        ExternCall.GetGLPrice("gold");
        ExternCall.DoWithMimo("m");
        ExternCall.OpenImages();
        ExternCall.GetIMSI();
        ExternCall.OpenShareView("t", "m");
        ExternCall.PayApple("{}");
        // Each call fetches the current activity anew, then its manager where there is one, then
        // the method; openShareView gets a third, empty argument, and PayApple records no Android
        // call.
        Assert.Equal(new[] {
            "com.unity3d.player.UnityPlayer:currentActivity()", "currentActivity:getIabManager()", "getIabManager:initialize()",
            "com.unity3d.player.UnityPlayer:currentActivity()", "currentActivity:getIabManager()", "getIabManager:payByGoogle({})",
            "com.unity3d.player.UnityPlayer:currentActivity()", "currentActivity:getIabManager()", "getIabManager:getPrice(gold)",
            "com.unity3d.player.UnityPlayer:currentActivity()", "currentActivity:getMimopayManager()", "getMimopayManager:doMimopay(m)",
            "com.unity3d.player.UnityPlayer:currentActivity()", "currentActivity:getPhotoManager()", "getPhotoManager:openImages()",
            "com.unity3d.player.UnityPlayer:currentActivity()", "currentActivity:getIMSI()",
            "com.unity3d.player.UnityPlayer:currentActivity()", "currentActivity:openShareView(t,m,)" }, AndroidJavaObject.Calls);

        string shot = ExternCall.CaptureScreenshot();
        Assert.Equal(Application.persistentDataPath + "/CaptureScreenshot.png", shot);
        // The file is there as soon as the call returns, with no frames stepped.
        Assert.True(File.Exists(shot));
        Assert.Equal("host&&ipv4", ExternCall.GetIPAddress("host"));
    }

    [Fact]
    public void ReportsPostSignedFormsToTheirUrls() {
        var bodies = new List<string>();
        string url;
        var server = TestData.Serve(new byte[0], bodies, out url);
        AppConst.UserId = "42";
        AppConst.ReportErrorUrl = "";
        // With an empty ReportErrorUrl nothing is sent, so only the next two reports reach the
        // server.
        ExternCall.ReportError("lost");
        AppConst.ReportErrorUrl = url;
        AppConst.ReportUrl = url;
        ExternCall.ReportError("boom");
        ExternCall.ReportEvent("login");
        // The posts finish over frames, so frames are stepped until both bodies have arrived.
        TestData.StepUntil(() => bodies.Count == 2);
        Assert.Equal(2, bodies.Count);
        string data = "YOUR_PLATFORM_ID-42-boom";
        // An error report joins platform id, user id and message with dashes, signs that text with
        // md5 of ReportErrorKey plus the text, and sends it URL-escaped.
        Assert.Contains("sign=" + Util.md5(AppConst.ReportErrorKey + data) + "&data=" + Uri.EscapeDataString(data), bodies);
        string param = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("login"));
        // An event report sends the Base64 of the UTF-8 event name, signed the same way with
        // ReportKey.
        Assert.Contains("sign=" + Util.md5(AppConst.ReportKey + param) + "&data=" + Uri.EscapeDataString(param), bodies);
        server.Stop();

        var errors = new List<string>();
        Application.LogCallback keep = (text, stack, type) => { if (type == LogType.Error) errors.Add(text); };
        Application.logMessageReceived += keep;
        // With the server stopped the post fails and an error log starting with Event failure: is
        // written.
        ExternCall.ReportEvent("refused");
        TestData.StepUntil(() => errors.Count > 0);
        Application.logMessageReceived -= keep;
        Assert.StartsWith("Event failure:", errors[0]);
        // These URLs are static, so they are emptied again for other tests.
        AppConst.ReportErrorUrl = AppConst.ReportUrl = "";
    }
}
