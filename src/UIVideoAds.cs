/*
 * Coordinates three rewarded-video providers for Lua scripts, moving from Facebook to UnityAds to
 * AppLovin whenever one reports an error. Create makes or reuses the single component, stores the
 * Lua callback and calls LoadAds. Providers report back through the IAdsState methods; the first
 * to report loaded is kept in loadedAds and passed on to the script. PlayAds plays that provider,
 * and a skip, completion or final error ends the cycle through StopVideoAds, which clears
 * loadedAds, the load timer and the callback. Lua receives a status code plus the provider's
 * AdsType number.
 */
using UnityEngine;
using LuaInterface;
using LuaFramework;

public class UIVideoAds : MonoBehaviour, IAdsState
{

    /// <summary>
    /// First argument of the Lua callback; the second is the AdsType as an int.
    /// </summary>
    private const int Ads_Loading = 1;
    private const int Ads_Error = 2;
    private const int Ads_Loaded = 3;
    private const int Ads_Skipped = 4;
    private const int Ads_Complete = 5;

    private IAdsVideo facebook;
    private IAdsVideo unityAds;
    private IAdsVideo applovin;

    private LuaFunction callback;
    /// <summary>
    /// Time.time when the provider chain last started. The value -1000 lets the first LoadAds pass
    /// the 60-second check.
    /// </summary>
    private float loadTime = -1000;

    /// <summary>
    /// Provider whose video is ready, or Nothing. Only the first loaded report fills it.
    /// </summary>
    private AdsType loadedAds = AdsType.Nothing;

    private static UIVideoAds instance;

    public void OnAdsLoading(AdsType ads)
    {
        Util.Log(">>>ads OnAdsLoading:" + ads);
    }

    public void OnAdsError(AdsType ads)
    {
        Util.Log(">>>ads OnAdsError:" + ads);
        switch (ads)
        {
            case AdsType.Facebook:
                unityAds.LoadAds();
                break;
            case AdsType.UnityAds:
                // A failed show of the loaded UnityAds video frees the slot for AppLovin.
                if (loadedAds == AdsType.UnityAds) loadedAds = AdsType.Nothing;
                applovin.LoadAds();
                break;
            case AdsType.Applovin:
            default:
                // AppLovin is last in the chain, so its error ends the cycle, but only if no
                // provider has loaded in the meantime.
                if (loadedAds == AdsType.Nothing)
                {
                    DoCallback(Ads_Error, ads);
                    StopVideoAds();
                }
                break;
        }
    }

    public void OnAdsLoaded(AdsType ads)
    {
        Util.Log(">>>ads OnAdsLoaded:" + ads);
        // Later loaded reports, such as Facebook's second placement, neither replace the chosen
        // provider nor notify the script again.
        if (loadedAds == AdsType.Nothing)
        {
            loadedAds = ads;
            DoCallback(Ads_Loaded, ads);
        }
    }

    public void OnAdsSkipped(AdsType ads)
    {
        Util.Log(">>>ads OnAdsSkipped:" + ads);
        DoCallback(Ads_Skipped, ads);
        StopVideoAds();
    }

    public void OnAdsComplete(AdsType ads)
    {
        Util.Log(">>>ads OnAdsComplete:" + ads);
        // The callback runs before StopVideoAds, which disposes it.
        DoCallback(Ads_Complete, ads);
        StopVideoAds();
        if (ads != AdsType.Facebook)
        {
            // After a UnityAds or AppLovin completion, the chain restarts from Facebook;
            // StopVideoAds has just reset loadTime, so the 60-second check passes. Facebook is
            // left out because its PlayAds has already started loading the other placement.
            LoadAds();
        }
    }

    /// <summary>
    /// AppLovin events come here because the listener was registered with this GameObject's name;
    /// they are forwarded to the provider.
    /// </summary>
    void onAppLovinEventReceived(string ev)
    {
        ApplovinAds ads = applovin as ApplovinAds;
        if(ads != null)
        {
            ads.onAppLovinEventReceived(ev);
        }
    }

    void Awake()
    {
        facebook = new FacebookAds(gameObject, this);
        unityAds = new UnityAds(gameObject, this);
        applovin = new ApplovinAds(gameObject, this);
    }

    void OnDestroy()
    {
        facebook.Dispose();
        unityAds.Dispose();
        applovin.Dispose();
        if (callback != null)
        {
            callback.Dispose();
            callback = null;
        }
        instance = null;
        Util.Log(">>>ads destroy");
    }

    void DoCallback(int code, AdsType ads)
    {
        if (callback != null)
        {
            callback.Call(code, (int)ads);
        }
    }

    public void LoadAds()
    {
        Util.Log(">>>ads start loading ads. loadedAds:" + loadedAds + ", loadTime:" + loadTime);
        if (loadedAds == AdsType.Nothing)
        {
            // A chain starts at most once per 60 seconds. Example: with a start at 10 s, a call at
            // 40 s only logs, and a call at 71 s restarts from Facebook.
            if (Time.time - loadTime > 60.0f)
            {
                loadTime = Time.time;
                facebook.LoadAds();
            }
            else {
                Util.Log(">>>ads has ads loading now");
            }
        }
        else
        {
            // A video is already loaded, so the script is told at once.
            DoCallback(Ads_Loaded, loadedAds);
        }
    }
    public void PlayAds()
    {
        Util.Log(">>>ads start play ads:" + loadedAds);
        bool played = true;
        switch (loadedAds)
        {
            case AdsType.Facebook:
                played = facebook.PlayAds();
                break;
            case AdsType.UnityAds:
                played = unityAds.PlayAds();
                break;
            case AdsType.Applovin:
                played = applovin.PlayAds();
                break;
            default:
                // With nothing loaded, the script gets Ads_Loading, and played stays true so the
                // cycle continues.
                DoCallback(Ads_Loading, loadedAds);
                break;
        }
        // The loaded video is no longer ready: the script gets an error, as when nothing loads.
        if (!played)
        {
            DoCallback(Ads_Error, loadedAds);
            StopVideoAds();
        }
    }


    public static UIVideoAds Create(LuaFunction callback)
    {
        // Only one instance exists. A later Create disposes the previous callback and takes over
        // notifications.
        if(instance == null)
        {
            GameObject obj = new GameObject("VideoAds");
            instance = obj.AddComponent<UIVideoAds>();
        }
        if(instance.callback != null)
        {
            instance.callback.Dispose();
        }
        instance.callback = callback;
        instance.LoadAds();
        return instance;
    }

    public static void PlayVideoAds()
    {
        // instance is set only in Create, so this needs Create to have run first.
        instance.PlayAds();
    }

    public static void StopVideoAds()
    {
        // Resets state so the next LoadAds starts a chain at once. Without a callback, events are
        // not reported until Create supplies a new one.
        instance.loadedAds = AdsType.Nothing;
        instance.loadTime = -1000;
        if (instance.callback != null)
        {
            instance.callback.Dispose();
            instance.callback = null;
        }
    }
}
