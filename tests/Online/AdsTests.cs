using DALRARA.SwitchBlade.Ads;
using DALRARA.SwitchBlade.Ads.SuperSonic;
using DALRARA.SwitchBlade.WarpPipe;
using DALRARA.SwitchBlade.WaterfallAds;
using GoogleMobileAds.Api;
using Xunit;

public class AdsTests : EngineTest
{
    public AdsTests()
    {
        MobileAds.Reset();
        IronSource.Reset();
    }

    private static MMMWaterfallAdManager Build()
    {
        return PlayerDataBoot.Start().Resolve<MMMWaterfallAdManager>();
    }

    [Fact]
    public void RewardedVideoComesFromTheFirstServerWithAFill()
    {
        var ads = Build();
        Assert.True(ads.RewardedVideoIsAvailable(AdPlacement.store_rewarded_video));

        AdServerInfo shown = null;
        ads.DisplayPlacement(AdPlacement.store_rewarded_video).Done(info => shown = info);

        Assert.True(shown.IsRewarded);
        Assert.Equal("Virtual Item", shown.RewardedInfo.item);
        Assert.Equal(1, shown.RewardedInfo.amount);
    }

    [Fact]
    public void PlacementWithoutFillOrUnknownFails()
    {
        IronSource.FailToLoad = true;
        var noFill = Build();
        Assert.False(noFill.RewardedVideoIsAvailable(AdPlacement.battle_end_win_rewarded_video));
        Assert.True(noFill.DisplayPlacement(AdPlacement.battle_end_win_rewarded_video).IsRejected());
        Assert.True(noFill.DisplayPlacement("unknown_placement").IsRejected());
    }
}
