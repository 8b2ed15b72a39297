/*
 * Wraps the AppLovin SDK as one rewarded-video provider behind IAdsVideo, reporting loading,
 * loaded, error and completion to the IAdsState handler given at construction. LoadAds initializes
 * the SDK once, then either reports a video that is already ready or starts a load. The SDK's
 * later results arrive as strings through onAppLovinEventReceived, which maps them to handler
 * calls. The SDK listener is registered under the GameObject's name.
 */
using UnityEngine;
using LuaFramework;

public class ApplovinAds : IAdsVideo {
	
    private const string Applovin_SDK_KEY = "YOUR_APPLOVIN_SDK_KEY";

	private GameObject gameObject;
    private IAdsState adsHandler;

    /// <summary>
    /// Set before the SDK calls, so the key, SDK start and listener registration run only once per
    /// instance.
    /// </summary>
    private bool isInitialize = false;

    public ApplovinAds(GameObject go, IAdsState handler)
	{
		gameObject = go;
        adsHandler = handler;
	}

    public AdsType adsType {
        get { return AdsType.Applovin; }
    }

    void Initialize()
    {
        if (!isInitialize)
        {
            isInitialize = true;
            AppLovin.SetSdkKey(Applovin_SDK_KEY);
            AppLovin.InitializeSdk();
            AppLovin.SetUnityAdListener(gameObject.name);
        }
    }

    public void LoadAds()
    {
        Initialize();
        // Set on every load, so the current AppConst.UserId is used even if it changed after
        // initialization.
        AppLovin.SetRewardedVideoUsername(AppConst.UserId);
        bool isReady = AppLovin.IsIncentInterstitialReady();
        // When a video is not ready, loading only starts here; OnAdsLoaded comes later through the
        // LOADEDREWARDED event.
        if (!isReady)
        {
            Util.Log(">>>ads: Applovin start load ads!");
            AppLovin.LoadRewardedInterstitial();
            adsHandler.OnAdsLoading(adsType);
        }
        else {
            Util.Log(">>>ads: Applovin ads already loaded!");
            adsHandler.OnAdsLoaded(adsType);
        }
    }

    public bool PlayAds()
    {
        bool isReady = AppLovin.IsIncentInterstitialReady();
        Util.Log(">>>ads: Applovin play ads:" + isReady);
        if (isReady)
        {
            AppLovin.ShowRewardedInterstitial();
        }
        // Returns false without showing anything when no video is ready.
        return isReady;
    }
    
	 public void onAppLovinEventReceived(string ev)
    {
        // Events are matched by substring in this order, so a string holding several markers takes
        // the first matching branch.
        if (ev.Contains("REWARDAPPROVEDINFO"))
        {
            Util.Log(">>>ads: Applovin ads complete!");
            adsHandler.OnAdsComplete(adsType);
        }
        else if (ev.Contains("LOADEDREWARDED"))
        {
            Util.Log(">>>ads: Applovin A rewarded video was loaded!");
            adsHandler.OnAdsLoaded(adsType);
        }
        else if (ev.Contains("LOADREWARDEDFAILED"))
        {
            Util.Log(">>>ads: Applovin A rewarded video failed to load!");
            adsHandler.OnAdsError(adsType);
        }
        else if (ev.Contains("HIDDENREWARDED"))
        {
            Util.Log(">>>ads: Applovin new rewarded video start load!");
            // The next video is requested without notifying the handler; its outcome arrives as a
            // LOADEDREWARDED or LOADREWARDEDFAILED event.
            AppLovin.LoadRewardedInterstitial();
        }
    }

    public void Dispose()
    {
    }
}
