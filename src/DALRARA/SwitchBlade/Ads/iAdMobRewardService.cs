/*
 * Internal hook that receives a Google Mobile Ads Reward when one is granted.
 */
using GoogleMobileAds.Api;

namespace DALRARA.SwitchBlade.Ads
{
    internal interface iAdMobRewardService
    {
        void AdMobReward(Reward r);
    }
}
