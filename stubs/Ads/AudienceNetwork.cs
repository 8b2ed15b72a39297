// Stand-in for Facebook's Audience Network SDK (an ad service, not here). A placement answers
// "no fill" unless a test put it in Fills; Show plays to the end (RewardedVideoAdComplete, then
// RewardedVideoAdDidClose) unless a test set WatchToEnd false.
using System.Collections.Generic;
using UnityEngine;

namespace AudienceNetwork {
    public delegate void FBRewardedVideoAdBridgeCallback();

    public delegate void FBRewardedVideoAdBridgeErrorCallback(string error);

    public class RewardData {
        public string UserId;
        public string Currency;
    }

    public class RewardedVideoAd {
        public static readonly HashSet<string> Fills = new HashSet<string>();
        public static bool WatchToEnd = true;

        public FBRewardedVideoAdBridgeCallback RewardedVideoAdDidLoad;
        public FBRewardedVideoAdBridgeErrorCallback RewardedVideoAdDidFailWithError;
        public FBRewardedVideoAdBridgeCallback RewardedVideoAdWillLogImpression;
        public FBRewardedVideoAdBridgeCallback RewardedVideoAdDidClick;
        public FBRewardedVideoAdBridgeCallback RewardedVideoAdComplete;
        public FBRewardedVideoAdBridgeCallback RewardedVideoAdDidClose;
        readonly string placementId;
        bool loaded;

        public RewardedVideoAd(string placementId, RewardData rewardData) {
            this.placementId = placementId;
        }

        public void Register(GameObject gameObject) {
        }

        public void LoadAd() {
            loaded = Fills.Contains(placementId);
            if (loaded) {
                RewardedVideoAdDidLoad();
            } else {
                RewardedVideoAdDidFailWithError("No fill");
            }
        }

        public bool Show() {
            if (!loaded) return false;
            loaded = false;
            if (WatchToEnd) RewardedVideoAdComplete();
            RewardedVideoAdDidClose();
            return true;
        }

        public void Dispose() {
            loaded = false;
        }
    }
}
