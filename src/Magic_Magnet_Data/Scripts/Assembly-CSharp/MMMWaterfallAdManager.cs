using System;
using System.Collections.Generic;
using DALRARA.SwitchBlade.Util.Promise;
using DALRARA.SwitchBlade.WaterfallAds;

public class MMMWaterfallAdManager
{
	private const float PreloadTimeout = 30f;

	private readonly IWaterfallAdsService waterfall;
	private readonly HashSet<string> placements;

	public MMMWaterfallAdManager(IWaterfallAdsService waterfall, MMMAdPlacements adPlacements)
	{
		this.waterfall = waterfall;
		placements = new HashSet<string>(adPlacements.RewardedPlacements);
		foreach (string placement in placements)
		{
			PreloadPlacement(placement);
		}
	}

	public bool PlacementAvailable(string placement)
	{
		return placements.Contains(placement);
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
			return new Deferred().Reject(new InvalidOperationException("Placement '" + placement + "' is not available"));
		}
		return waterfall.PreloadRewardedVideoAd(placement, PreloadTimeout);
	}
}
