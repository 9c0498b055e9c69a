/*
 * Loads and preloads interstitial and rewarded ads by placement name, each returning a promise,
 * and reports reward details and ad availability for each placement.
 */
using DALRARA.SwitchBlade.Util.Promise;
using GoogleMobileAds.Api;

namespace DALRARA.SwitchBlade.Ads
{
    public interface IAdMobService
    {
		IPromise LoadInterstitialAd (string placement);

		IPromise LoadRewardedVideoAd (string placement);

        IPromise PreloadInterstitialPlacement(string placement);

        IPromise PreloadRewardPlacement(string placement);

        Reward GetRewardInfo(string placement);

        bool HasAd(string placement);
    }
}
