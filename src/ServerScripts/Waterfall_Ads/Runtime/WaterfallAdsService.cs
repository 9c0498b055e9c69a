using System;
using System.Collections.Generic;
using System.Linq;
using DALRARA.SwitchBlade.Util.Promise;

namespace DALRARA.SwitchBlade.WaterfallAds {
    public interface IWaterfallAdsService {
        void SetRequirements(string placement, params IWaterfallAdsRequirement[] requirements);
        bool MeetsRequirements(string placement);
        bool HasRewardedVideoAd(string placement);
        IPromise<AdServerInfo> DisplayRewardedVideoAd(string placement);
        IPromise PreloadRewardedVideoAd(string placement, float timeout);
    }

    public class WaterfallAdsService : IWaterfallAdsService {
        private readonly List<IAdServer> servers;
        private readonly Dictionary<string, IWaterfallAdsRequirement[]> requirements = new Dictionary<string, IWaterfallAdsRequirement[]>();

        public WaterfallAdsService([SwitchBladeInject("admob")] IAdServer admob, [SwitchBladeInject("superSonic")] IAdServer superSonic) {
            servers = new List<IAdServer> { admob, superSonic };
        }

        public void SetRequirements(string placement, params IWaterfallAdsRequirement[] placementRequirements) {
            requirements[placement] = placementRequirements;
        }

        public bool MeetsRequirements(string placement) {
            IWaterfallAdsRequirement[] placementRequirements;
            if (!requirements.TryGetValue(placement, out placementRequirements)) {
                return true;
            }
            return placementRequirements.All(r => r.FullfillsRequirement());
        }

        public bool HasRewardedVideoAd(string placement) {
            return MeetsRequirements(placement) && servers.Any(s => s.HasRewardedVideoAd(placement));
        }

        public IPromise<AdServerInfo> DisplayRewardedVideoAd(string placement) {
            var deferred = new Deferred<AdServerInfo>();
            if (!MeetsRequirements(placement)) {
                deferred.Reject(new InvalidOperationException("Placement '" + placement + "' does not meet its requirements"));
                return deferred;
            }
            TryServer(placement, 0, deferred);
            return deferred;
        }

        private void TryServer(string placement, int index, Deferred<AdServerInfo> deferred) {
            while (index < servers.Count && !servers[index].HasRewardedVideoAd(placement)) {
                index++;
            }
            if (index >= servers.Count) {
                deferred.Reject(new InvalidOperationException("No ad server has a fill for placement '" + placement + "'"));
                return;
            }
            servers[index].DisplayRewardedVideoAd(placement)
                .Done(info => deferred.Resolve(info))
                .Fail(error => TryServer(placement, index + 1, deferred));
        }

        public IPromise PreloadRewardedVideoAd(string placement, float timeout) {
            var deferred = new Deferred();
            if (!MeetsRequirements(placement)) {
                deferred.Reject(new InvalidOperationException("Placement '" + placement + "' does not meet its requirements"));
                return deferred;
            }
            int failures = 0;
            foreach (IAdServer server in servers) {
                server.PreloadRewardedVideoAd(placement, timeout)
                    .Done(() => {
                        if (deferred.IsPending()) {
                            deferred.Resolve();
                        }
                    })
                    .Fail(error => {
                        failures++;
                        if (failures == servers.Count && deferred.IsPending()) {
                            deferred.Reject(error);
                        }
                    });
            }
            return deferred;
        }
    }
}
