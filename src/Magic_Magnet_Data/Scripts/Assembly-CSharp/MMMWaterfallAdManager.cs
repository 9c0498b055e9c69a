using System;
using System.Collections.Generic;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.AssetBundles;
using DALRARA.SwitchBlade.Util.Promise;
using DALRARA.SwitchBlade.WaterfallAds;

public class MMMWaterfallAdManager
{
	private const float PreloadTimeout = 30f;

	private static readonly string[] AcceptedCountryCodes =
	{
		"US", "CA", "GB", "IE", "AU", "NZ", "DE", "FR", "NL", "SE", "NO", "DK", "FI", "JP", "KR"
	};

	private readonly IWaterfallAdsService waterfall;
	private readonly HashSet<string> placements;

	public MMMWaterfallAdManager(IWaterfallAdsService waterfall, MMMAdPlacements adPlacements, [SwitchBladeInjectOptional] GeographicLocation location)
	{
		this.waterfall = waterfall;
		placements = new HashSet<string>(adPlacements.RewardedPlacements);
		var geolocation = new WaterfallAdsGeolocationRequirement(new WaterfallAdsAcceptedGeolocations(AcceptedCountryCodes), location);
		foreach (string placement in placements)
		{
			waterfall.SetRequirements(placement, geolocation);
			PreloadPlacement(placement);
		}
	}

	public bool PlacementAvailable(string placement)
	{
		return placements.Contains(placement) && waterfall.MeetsRequirements(placement);
	}

	public bool RewardedVideoIsAvailable(string placement)
	{
		return PlacementAvailable(placement) && waterfall.HasRewardedVideoAd(placement);
	}

	public IPromise<AdServerInfo> DisplayPlacement(string placement)
	{
		var deferred = new Deferred<AdServerInfo>();
		if (!placements.Contains(placement))
		{
			deferred.Reject(new ArgumentException("Unknown ad placement '" + placement + "'"));
			return deferred;
		}
		waterfall.DisplayRewardedVideoAd(placement)
			.Done(info =>
			{
				if (info.IsRewarded && info.giveReward)
				{
					deferred.Resolve(info);
				}
				else
				{
					deferred.Reject(new Exception("The ad for '" + placement + "' gave no reward"));
				}
			})
			.Fail(error => deferred.Reject(error));
		return deferred;
	}

	public IPromise PreloadPlacement(string placement)
	{
		if (!PlacementAvailable(placement))
		{
			var refused = new Deferred();
			return refused.Reject(new InvalidOperationException("Placement '" + placement + "' is not available here"));
		}
		return waterfall.PreloadRewardedVideoAd(placement, PreloadTimeout);
	}
}
