// Stand-in for the IronSource (SuperSonic) ads SDK: videos load and show at once and report their reward; a test can make loads fail.
using System;

public class IronSourcePlacement
{
    public IronSourcePlacement(string placementName, string rewardName, int rewardAmount)
    {
        PlacementName = placementName;
        RewardName = rewardName;
        RewardAmount = rewardAmount;
    }

    public string PlacementName { get; private set; }

    public string RewardName { get; private set; }

    public int RewardAmount { get; private set; }
}

public static class IronSource
{
    public static string AppKey { get; private set; }

    public static string UserId { get; private set; }

    public static bool FailToLoad { get; set; }

    public static string RewardName { get; set; } = "Virtual Item";

    public static int RewardAmount { get; set; } = 1;

    public static bool IsInitialized
    {
        get { return !string.IsNullOrEmpty(AppKey); }
    }

    public static void Reset()
    {
        AppKey = null;
        UserId = null;
        FailToLoad = false;
        RewardName = "Virtual Item";
        RewardAmount = 1;
    }

    public static void Init(string appKey, string userId)
    {
        AppKey = appKey;
        UserId = userId;
    }

    public static bool IsRewardedVideoAvailable()
    {
        return IsInitialized && !FailToLoad;
    }

    public static bool IsInterstitialReady()
    {
        return IsInitialized && !FailToLoad;
    }

    public static void ShowRewardedVideo(string placementName, Action<IronSourcePlacement> rewarded, Action<string> failed)
    {
        if (!IsRewardedVideoAvailable())
        {
            failed("No rewarded video available");
            return;
        }
        rewarded(new IronSourcePlacement(placementName, RewardName, RewardAmount));
    }

    public static void ShowInterstitial(string placementName, Action closed, Action<string> failed)
    {
        if (!IsInterstitialReady())
        {
            failed("No interstitial ready");
            return;
        }
        closed();
    }
}
