using System.Collections.Generic;
using DALRARA.SwitchBlade.Util.Promise;

namespace DALRARA.SwitchBlade.WaterfallAds {
    public interface IAdServer {
        IPromise<AdServerInfo> DisplayInterstitialAd(string placement);
        IPromise<AdServerInfo> DisplayRewardedVideoAd(string placement);
        bool HasInterstitialAd(string placement);
        bool HasRewardedVideoAd(string placement);
        IPromise PreloadInterstitialAd(string placement, float timeout);
        IPromise PreloadRewardedVideoAd(string placement, float timeout);
    }

    public class AdServerInfo {
        public bool giveReward;
        public bool IsRewarded;
        public RewardedInformation RewardedInfo;
    }

    public interface IWaterfallAdsAcceptedGeolocations {
        ICollection<string> AcceptedGeolcations { get; }
    }

    public interface IWaterfallAdsRequirement {
        bool FullfillsRequirement();
    }
}
