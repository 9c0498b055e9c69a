using System;
using System.Collections.Generic;
using System.Linq;
using DALRARA.SwitchBlade.Util.Promise;

namespace DALRARA.SwitchBlade.WaterfallAds {
    public interface IWaterfallAdsService {
        bool HasRewardedVideoAd(string placement);
        IPromise<AdServerInfo> DisplayRewardedVideoAd(string placement);
        IPromise PreloadRewardedVideoAd(string placement, float timeout);
    }

    public class WaterfallAdsService : IWaterfallAdsService {
        private readonly List<IAdServer> servers;

        public WaterfallAdsService([SwitchBladeInject("admob")] IAdServer admob, [SwitchBladeInject("superSonic")] IAdServer superSonic) {
            servers = new List<IAdServer> { admob, superSonic };
        }

        public bool HasRewardedVideoAd(string placement) {
            return servers.Any(s => s.HasRewardedVideoAd(placement));
        }

        public IPromise<AdServerInfo> DisplayRewardedVideoAd(string placement) {
            var deferred = new Deferred<AdServerInfo>();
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
