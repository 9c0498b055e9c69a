using System;
using System.Collections.Generic;
using DALRARA.SwitchBlade.Util.Promise;
using DALRARA.SwitchBlade.WaterfallAds;
using GoogleMobileAds.Api;
using Zenject;

namespace DALRARA.SwitchBlade.Ads
{
    public class AdMobService : IAdMobService, iAdMobRewardService
    {
        private readonly IAdmobPlacementMapper placementMapper;
        private readonly Dictionary<string, RewardedAd> loadedAds = new Dictionary<string, RewardedAd>();
        private readonly Dictionary<string, Reward> rewards = new Dictionary<string, Reward>();
        private string showingPlacement;

        public AdMobService(IAdmobPlacementMapper placementMapper)
        {
            this.placementMapper = placementMapper;
        }

        public IPromise PreloadInterstitialPlacement(string placement)
        {
            return Preload(placement, new InterstitialAd(placementMapper.AdUnitIdForPlacement(placement)));
        }

        public IPromise PreloadRewardPlacement(string placement)
        {
            return Preload(placement, new RewardedAd(placementMapper.AdUnitIdForPlacement(placement)));
        }

        public IPromise LoadInterstitialAd(string placement)
        {
            return Show(placement, () => PreloadInterstitialPlacement(placement));
        }

        public IPromise LoadRewardedVideoAd(string placement)
        {
            return Show(placement, () => PreloadRewardPlacement(placement));
        }

        public Reward GetRewardInfo(string placement)
        {
            Reward reward;
            return rewards.TryGetValue(placement, out reward) ? reward : null;
        }

        public bool HasAd(string placement)
        {
            RewardedAd ad;
            return loadedAds.TryGetValue(placement, out ad) && ad.IsLoaded;
        }

        void iAdMobRewardService.AdMobReward(Reward r)
        {
            rewards[showingPlacement] = r;
        }

        private IPromise Preload(string placement, RewardedAd ad)
        {
            var deferred = new Deferred();
            ad.OnAdLoaded += () =>
            {
                loadedAds[placement] = ad;
                deferred.Resolve();
            };
            ad.OnAdFailedToLoad += message => deferred.Reject(new Exception(message));
            ad.LoadAd();
            return deferred;
        }

        private IPromise Show(string placement, Func<IPromise> load)
        {
            var deferred = new Deferred();
            IPromise loaded = HasAd(placement) ? new Deferred().Resolve() : load();
            loaded.Done(() =>
            {
                RewardedAd ad = loadedAds[placement];
                loadedAds.Remove(placement);
                rewards.Remove(placement);
                showingPlacement = placement;
                ad.OnUserEarnedReward += ((iAdMobRewardService)this).AdMobReward;
                ad.OnAdClosed += () => deferred.Resolve();
                ad.Show();
            }).Fail(error => deferred.Reject(error));
            return deferred;
        }
    }

    public class AdmobAdServer : IAdServer
    {
        private readonly IAdMobService adMobService;

        public AdmobAdServer(IAdMobService adMobService)
        {
            this.adMobService = adMobService;
        }

        public IPromise<AdServerInfo> DisplayInterstitialAd(string placement)
        {
            return adMobService.LoadInterstitialAd(placement).ThenResolveWith(() => new AdServerInfo { giveReward = false, IsRewarded = false });
        }

        public IPromise<AdServerInfo> DisplayRewardedVideoAd(string placement)
        {
            return adMobService.LoadRewardedVideoAd(placement).ThenResolveWith(() =>
            {
                Reward reward = adMobService.GetRewardInfo(placement);
                return new AdServerInfo
                {
                    giveReward = reward != null,
                    IsRewarded = reward != null,
                    RewardedInfo = reward == null ? null : new RewardedInformation { item = reward.Type, amount = (int)reward.Amount }
                };
            });
        }

        public bool HasInterstitialAd(string placement)
        {
            return adMobService.HasAd(placement);
        }

        public bool HasRewardedVideoAd(string placement)
        {
            return adMobService.HasAd(placement);
        }

        public IPromise PreloadInterstitialAd(string placement, float timeout)
        {
            return adMobService.PreloadInterstitialPlacement(placement);
        }

        public IPromise PreloadRewardedVideoAd(string placement, float timeout)
        {
            return adMobService.PreloadRewardPlacement(placement);
        }
    }

    public class ZenjectAdMobInstaller : Installer<ZenjectAdMobInstaller>
    {
        public override void InstallBindings()
        {
            Container.Bind<IAdMobService>().To<AdMobService>().AsSingle();
        }
    }
}
