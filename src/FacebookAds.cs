/*
 * Wraps Audience Network rewarded video across two placements, so that one can stand in when the
 * other fails or has just been used. LoadAds reports a placement that is already loaded, or else
 * loads placement 0. A load failure retries the other placement once before the handler gets an
 * error. Each LoadPlacement builds a fresh RewardedVideoAd whose callbacks capture its index and
 * update the shared adsLoaded flags. PlayAds shows the first loaded placement and starts loading
 * the other one; the handler gets OnAdsComplete only when a video closes after it has completed.
 */
using UnityEngine;
using AudienceNetwork;
using LuaFramework;

public class FacebookAds : IAdsVideo {

    private const string Facebook_Ads_ID = "YOUR_PLACEMENT_ID_1,YOUR_PLACEMENT_ID_2";
    
    private GameObject gameObject;
    private IAdsState adsHandler;
    private RewardData rewardData;

    /// <summary>
    /// Split on commas. The code indexes this array at 0 and 1, so the constant must hold at least
    /// two ids.
    /// </summary>
    private string[] placementIds;
    private RewardedVideoAd[] rewardAds;
    /// <summary>
    /// Ready flag per placement: set by the load callback, and cleared on failure, completion and
    /// close.
    /// </summary>
    private bool[] adsLoaded; 

	public FacebookAds(GameObject go, IAdsState handler)
	{
		gameObject = go;
        adsHandler = handler;
        rewardData = new RewardData();
        rewardData.UserId = AppConst.UserId;
        rewardData.Currency = "once";
        placementIds = Facebook_Ads_ID.Split(',');
        rewardAds = new RewardedVideoAd[2];
        adsLoaded = new bool[2];
    }

    public AdsType adsType {
        get { return AdsType.Facebook; }
    }
    
    void LoadPlacement(int index = 0, bool retry = true)
    {
        // A ready placement is reported rather than rebuilt, which would throw away its loaded
        // video.
        if (adsLoaded[index])
        {
            adsHandler.OnAdsLoaded(adsType);
            return;
        }
        if (rewardAds[index] != null)
        {
            // The old ad object is disposed before it is replaced, so its native ad and callbacks
            // are released.
            rewardAds[index].Dispose();
        }
        
        rewardAds[index] = new RewardedVideoAd(placementIds[index], rewardData);
        rewardAds[index].Register(gameObject);
        // A fresh local for each load, captured by the completion and close callbacks, so each ad
        // object tracks only its own completion.
        bool isPlayCompleted = false;

        var ads = rewardAds[index];
        ads.RewardedVideoAdDidLoad = delegate () {
            Util.Log(">>>ads: Facebook RewardedVideo ad loaded:" + index);
            adsLoaded[index] = true;
            adsHandler.OnAdsLoaded(adsType);
        };
        ads.RewardedVideoAdDidFailWithError = delegate (string error) {
            Util.Log(">>>ads: Facebook ads failed to load with error: " + error + ", index:" + index);
            adsLoaded[index] = false;
            // Only the first attempt retries. Example: placement 0 fails, so (0+1)%2 = 1 is tried
            // with retry false; if 1 also fails, OnAdsError is sent. That makes at most two
            // attempts per chain.
            if (retry)
            {
                LoadPlacement((index + 1) % 2, false);
            } else {
                adsHandler.OnAdsError(adsType);
            }
        };
        ads.RewardedVideoAdWillLogImpression = delegate () {
            Util.Log(">>>ads: Facebook RewardedVideo ad logged impression:" + index);
        };
        ads.RewardedVideoAdDidClick = delegate () {
            Util.Log(">>>ads: Facebook RewardedVideo ad clicked:" + index);
        };
        ads.RewardedVideoAdComplete = delegate()
        {
            Util.Log(">>>ads: Facebook Rewarded video completed:" + index);
            adsLoaded[index] = false;
            isPlayCompleted = true;
        };
        ads.RewardedVideoAdDidClose = delegate ()
        {
            Util.Log(">>>ads: Facebook Rewarded video closed:" + index);
            adsLoaded[index] = false;
            // A close without completion, such as a skip, sends nothing to the handler.
            if (isPlayCompleted)
            {
                adsHandler.OnAdsComplete(adsType);
            }
        };
        Util.Log(">>>ads: Facebook start load facebook ads:" + index);
        ads.LoadAd();
        adsHandler.OnAdsLoading(adsType);
    }

    public void LoadAds()
    {
        for (int i = 0; i < adsLoaded.Length; i++)
        {
            if (adsLoaded[i])
            {
                adsHandler.OnAdsLoaded(adsType);
                return;
            }
        }
        LoadPlacement(0);
    }

    public bool PlayAds()
    {        
        for (int i = 0; i < adsLoaded.Length; i++)
        {            
            if (adsLoaded[i])
            {
                // The other placement is prepared first. Example: showing 0 loads 1 without retry,
                // and if 1 is already loaded it only reports loaded again.
                LoadPlacement((i + 1) % 2, false);
                Util.Log(">>>ads: Facebook play facebook ads:" + i);
                rewardAds[i].Show();
                return true;
            }
        }
        Util.Log(">>>ads: Facebook ads play failed");
        return false;
    }

    public  void Dispose()
    {
        // Unused slots are null; only ad objects that were created are disposed.
        for (int i = 0; i < rewardAds.Length; i++)
        {
            if (rewardAds[i] != null)
            {
                rewardAds[i].Dispose();
            }
        }
    }
}
