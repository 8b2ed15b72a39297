/*
 * Tests the UIVideoAds chain across Facebook rewarded video, Unity Ads and AppLovin, whose fills,
 * placement state, show result and fill flag the constructor resets before each test. Create and
 * Play call UIVideoAds and return the Lua log of the "ads" callback, so each string lists the
 * values the callback received. An empty string means no callback ran. Dispose destroys the
 * VideoAds object and stops the app.
 */
using System;
using AudienceNetwork;
using LuaFramework;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class VideoAdsTests : IDisposable {
    readonly GameObject app = TestData.StartApp("lua/lua.res/T.lua", LuaBehaviourTests.Probe);

    public VideoAdsTests() {
        Facade.Instance.GetManager<LuaManager>().DoFile("T");
        RewardedVideoAd.Fills.Clear();
        RewardedVideoAd.WatchToEnd = true;
        Advertisement.State = PlacementState.NotAvailable;
        Advertisement.Result = ShowResult.Finished;
        AppLovin.HasFill = false;
    }

    public void Dispose() {
        UnityEngine.Object.Destroy(GameObject.Find("VideoAds"));
        TestData.StopApp(app);
    }

    static string Create() {
        UIVideoAds.Create(TestData.Fn("T", "rec", "ads"));
        return (string)Util.CallMethod("T", "Log")[0];
    }

    static string Play() {
        UIVideoAds.PlayVideoAds();
        return (string)Util.CallMethod("T", "Log")[0];
    }

    [Fact]
    public void TheChainEndsInAnErrorOnceWhenNothingFillsAndLoadsAreThrottled() {
        // With nothing filled, Create reports ads,2,3, and a second Create reports the same.
        Assert.Equal("ads,2,3", Create());
        Assert.Equal("ads,2,3", Create());     // the state was reset

        Advertisement.State = PlacementState.Waiting;
        // A waiting Unity placement gives no answer yet, and Play then reports ads,1,0.
        Assert.Equal("", Create());
        Assert.Equal("ads,1,0", Play());
        Advertisement.State = PlacementState.Ready;
        Assert.Equal("", Create());            // a load started less than 60 s ago
        Host.Step();                           // the waiting placement is asked again
        // One frame after the placement became ready, this call logs ads,3,2 twice.
        Assert.Equal("ads,3,2;ads,3,2", Create());
        Assert.Equal("ads,3,2", Create());     // loaded: answers at once
        UIVideoAds.StopVideoAds();
        // After StopVideoAds, Play leads to no callback.
        Assert.Equal("", Play());

        GameObject first = GameObject.Find("VideoAds");
        UnityEngine.Object.Destroy(first);
        Create();
        // Destroying the VideoAds object makes the next Create build a new one.
        Assert.True(first == null && GameObject.Find("VideoAds") != null);
    }

    [Fact]
    public void FacebookPlaysAndRewardsOnlyAWatchedVideo() {
        RewardedVideoAd.Fills.Add("YOUR_PLACEMENT_ID_2");
        // A filled Facebook placement answers ads,3,1, and a video watched to the end plays as
        // ads,5,1.
        Assert.Equal("ads,3,1", Create());
        Assert.Equal("ads,5,1", Play());
        RewardedVideoAd.WatchToEnd = false;
        RewardedVideoAd.Fills.Add("YOUR_PLACEMENT_ID_1");
        Assert.Equal("ads,3,1", Create());
        // A video not watched to the end reports nothing on Play, so no reward is given.
        Assert.Equal("", Play());
    }

    [Fact]
    public void UnityAdsAndAppLovinReportTheirResults() {
        Advertisement.State = PlacementState.Ready;
        Assert.Equal("ads,3,2", Create());
        Assert.Equal("ads,5,2", Play());
        Advertisement.Result = ShowResult.Skipped;
        Assert.Equal("ads,3,2", Create());
        // A skipped Unity show reports 4 where a finished one reports 5.
        Assert.Equal("ads,4,2", Play());
        Assert.Equal("ads,3,2", Create());
        Advertisement.State = PlacementState.NotAvailable;
        Assert.Equal("ads,2,2", Play());     // no longer ready
        Advertisement.State = PlacementState.Ready;

        Advertisement.Result = ShowResult.Failed;
        AppLovin.HasFill = true;
        Create();
        Assert.Equal("ads,3,3", Play());     // a failed show goes on to AppLovin
        Assert.True(AppLovin.IsIncentInterstitialReady());

        UIVideoAds.StopVideoAds();
        Advertisement.State = PlacementState.NoFill;
        // With no Unity fill, AppLovin answers ads,3,3, and playing it reports ads,5,3.
        Assert.Equal("ads,3,3", Create());
        Assert.Equal("ads,5,3", Play());
        Assert.True(AppLovin.IsIncentInterstitialReady());     // the hidden event loaded the next
    }
}
