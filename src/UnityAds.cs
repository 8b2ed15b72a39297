/*
 * Wraps Unity Ads as a rewarded-video provider, choosing the game id by platform and reporting to
 * the IAdsState handler. LoadAds initializes once, then maps the current placement state to error,
 * loading or loaded. While the state is Waiting, a coroutine on the host GameObject polls each
 * frame and then calls LoadAds again. PlayAds shows a video with options whose result callback
 * turns the outcome into error, skipped or complete.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Advertisements;
using LuaFramework;

public class UnityAds : IAdsVideo
{

    public const string Game_ID = "YOUR_GAME_ID_1,YOUR_GAME_ID_2";

    private GameObject gameObject;
    private IAdsState adsHandler;

    private ShowOptions options;

    private string gameId;
    private bool isInitialize;

    public UnityAds(GameObject go, IAdsState handler)
    {
        gameObject = go;
        adsHandler = handler;
        string[] arrGameId = Game_ID.Split(',');
        // Every platform but iPhone uses the first id; iPhone uses the second.
        gameId = arrGameId[0];
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            gameId = arrGameId[1];
        }
    }

    public AdsType adsType
    {
        get { return AdsType.UnityAds; }
    }

    void Initialize()
    {
        if (!isInitialize)
        {
            isInitialize = true;
            Advertisement.Initialize(gameId);
            // Built once with the result callback and reused for every show.
            options = new ShowOptions();
            options.resultCallback = OnShowResult;
        }
    }

    public void LoadAds()
    {
        Initialize();
        // Only the load state is checked; while it is Waiting, it is checked again each frame.
        PlacementState state = Advertisement.GetPlacementState();
        Util.Log(">>>ads: UnityAds load state:" + state);
        switch (state)
        {
            case PlacementState.Disabled:
            case PlacementState.NoFill:
            case PlacementState.NotAvailable:
                adsHandler.OnAdsError(adsType);
                break;
            case PlacementState.Waiting:
                adsHandler.OnAdsLoading(adsType);
                // This class is not a MonoBehaviour, so the coroutine runs on one from the host
                // object; Unity stops it if that object is destroyed.
                gameObject.GetComponent<MonoBehaviour>().StartCoroutine(LoadWhenNotWaiting());
                break;
            case PlacementState.Ready:
                adsHandler.OnAdsLoaded(adsType);
                break;
        }
    }

    IEnumerator LoadWhenNotWaiting()
    {
        while (Advertisement.GetPlacementState() == PlacementState.Waiting)
        {
            yield return null;
        }
        // The final state is reported through the same switch; a state back in Waiting starts
        // another coroutine.
        LoadAds();
    }

    public bool PlayAds()
    {
        // When not ready, nothing is shown and false is returned to the caller.
        bool ready = Advertisement.IsReady();
        Util.Log(">>>ads: UnityAds play ads:" + ready);
        if (ready)
        {
            Advertisement.Show(options);
        }
        return ready;
    }

    private void OnShowResult(ShowResult result)
    {
        Util.Log(">>>ads: UnityAds show result:" + result);
        switch (result)
        {
            case ShowResult.Failed:
                // A failed show is reported as an error, which UIVideoAds handles by moving on to
                // AppLovin.
                adsHandler.OnAdsError(adsType);
                break;
            case ShowResult.Skipped:
                adsHandler.OnAdsSkipped(adsType);
                break;
            case ShowResult.Finished:
                adsHandler.OnAdsComplete(adsType);
                break;
        }
    }

    public void Dispose()
    {
    }
}
