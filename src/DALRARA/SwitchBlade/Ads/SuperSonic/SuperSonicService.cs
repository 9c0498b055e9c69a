using System;
using DALRARA.SwitchBlade.Util.Promise;
using DALRARA.SwitchBlade.WaterfallAds;
using Zenject;

namespace DALRARA.SwitchBlade.Ads.SuperSonic
{
    public class SuperSonicService : ISupserSonicService
    {
        public SuperSonicService(ISuperSonicAPIKey apiKey, ISuperSonicUserID userId)
        {
            IronSource.Init(apiKey.APIKey, userId.UserID);
        }

        public IPromise LoadInterstitialAd(string placement)
        {
            var deferred = new Deferred();
            IronSource.ShowInterstitial(placement, () => deferred.Resolve(), message => deferred.Reject(new Exception(message)));
            return deferred;
        }

        public IPromise<IronSourcePlacement> LoadRewardedVideoAd(string placement)
        {
            var deferred = new Deferred<IronSourcePlacement>();
            IronSource.ShowRewardedVideo(placement, rewarded => deferred.Resolve(rewarded), message => deferred.Reject(new Exception(message)));
            return deferred;
        }

        public bool HasRewardedVideo()
        {
            return IronSource.IsRewardedVideoAvailable();
        }

        public bool HasInterstitialAd()
        {
            return IronSource.IsInterstitialReady();
        }
    }

    public class SuperSonicAdServer : IAdServer
    {
        private readonly ISupserSonicService superSonic;

        public SuperSonicAdServer(ISupserSonicService superSonic)
        {
            this.superSonic = superSonic;
        }

        public IPromise<AdServerInfo> DisplayInterstitialAd(string placement)
        {
            return superSonic.LoadInterstitialAd(placement).ThenResolveWith(() => new AdServerInfo { giveReward = false, IsRewarded = false });
        }

        public IPromise<AdServerInfo> DisplayRewardedVideoAd(string placement)
        {
            return superSonic.LoadRewardedVideoAd(placement).ThenResolveWith(rewarded => new AdServerInfo
            {
                giveReward = true,
                IsRewarded = true,
                RewardedInfo = new RewardedInformation { item = rewarded.RewardName, amount = rewarded.RewardAmount }
            });
        }

        public bool HasInterstitialAd(string placement)
        {
            return superSonic.HasInterstitialAd();
        }

        public bool HasRewardedVideoAd(string placement)
        {
            return superSonic.HasRewardedVideo();
        }

        public IPromise PreloadInterstitialAd(string placement, float timeout)
        {
            return Ready(superSonic.HasInterstitialAd());
        }

        public IPromise PreloadRewardedVideoAd(string placement, float timeout)
        {
            return Ready(superSonic.HasRewardedVideo());
        }

        private static IPromise Ready(bool available)
        {
            var deferred = new Deferred();
            return available ? deferred.Resolve() : deferred.Reject(new Exception("SuperSonic has no fill"));
        }
    }

    public class ZenjectSupersonicInstaller : Installer<ZenjectSupersonicInstaller>
    {
        public override void InstallBindings()
        {
            Container.Bind<ISupserSonicService>().To<SuperSonicService>().AsSingle();
        }
    }
}
