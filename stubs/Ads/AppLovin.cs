// Stand-in for the AppLovin SDK (an ad service, not here). It answers as the native SDK does, by
// sending onAppLovinEventReceived with the event name to the listener object: a load gives
// "LOADREWARDEDFAILED", or "LOADEDREWARDED" when a test set HasFill; a show gives
// "REWARDAPPROVEDINFO" then "HIDDENREWARDED".
using UnityEngine;

public static class AppLovin {
    public static bool HasFill;
    static string listener;
    static bool loaded;

    public static void SetSdkKey(string key) {
    }

    public static void InitializeSdk() {
    }

    public static void SetUnityAdListener(string gameObjectName) {
        listener = gameObjectName;
    }

    public static void SetRewardedVideoUsername(string username) {
    }

    public static bool IsIncentInterstitialReady() {
        return loaded;
    }

    public static void LoadRewardedInterstitial() {
        loaded = HasFill;
        Send(loaded ? "LOADEDREWARDED" : "LOADREWARDEDFAILED");
    }

    public static void ShowRewardedInterstitial() {
        if (!loaded) return;
        loaded = false;
        Send("REWARDAPPROVEDINFO");
        Send("HIDDENREWARDED");
    }

    static void Send(string ev) {
        GameObject go = GameObject.Find(listener);
        if (go != null) go.SendMessage("onAppLovinEventReceived", ev);
    }
}
