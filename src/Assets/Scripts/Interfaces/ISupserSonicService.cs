/*
 * Loads interstitial and rewarded video ads by placement, and reports whether each kind is
 * available.
 */
using DALRARA.SwitchBlade.Util.Promise;

public interface ISupserSonicService
{
    IPromise LoadInterstitialAd(string placement);
    IPromise<IronSourcePlacement> LoadRewardedVideoAd(string placement);
    bool HasRewardedVideo();
    bool HasInterstitialAd();
}
