using System;
using Xunit;

public class AdCooldownTests : EngineTest
{
    private class Clock : ITimeService
    {
        public DateTime Now = new DateTime(2026, 1, 1, 12, 0, 0, DateTimeKind.Utc);

        public DateTime CurrentUTCDateTime => Now;
        public DateTime CurrentLocalDateTime => Now;

        public event TimeChangedDelegate TimeChanged = delegate { };

        public void Tick(double seconds)
        {
            Now = Now.AddSeconds(seconds);
            TimeChanged(Now);
        }

        public string FormatForText(float timeInSeconds, bool shorten) => timeInSeconds.ToString();
        public string FormatForText(TimeSpan t, bool appendSeconds) => ((int)t.TotalMinutes).ToString();
    }

    private static AdTimerManager Boot(Clock clock)
    {
        var container = PlayerDataBoot.Start();
        container.Rebind<ITimeService>().FromInstance(clock);
        return container.Resolve<AdTimerManager>();
    }

    [Fact]
    public void AdTypeIsReadyAgainAfterItsCooldownAndTheTimerSurvivesARestart()
    {
        var clock = new Clock();
        var timers = Boot(clock);
        var claimable = new System.Collections.Generic.List<VideoAdCooldownType>();
        timers.VideoAdRewardClaimable += type => claimable.Add(type);

        Assert.True(timers.IsVideoRewardReady(VideoAdCooldownType.CoinRewardCooldown));
        timers.ResetVideoAdRewardCooldown(VideoAdCooldownType.CoinRewardCooldown);
        Assert.False(timers.IsVideoRewardReady(VideoAdCooldownType.CoinRewardCooldown));
        Assert.True(timers.IsVideoRewardReady(VideoAdCooldownType.CrystalRewardCooldown));
        Assert.Equal("60", timers.VideoAdRewardCooldownRemaining(VideoAdCooldownType.CoinRewardCooldown));

        clock.Tick(1800);
        Assert.DoesNotContain(VideoAdCooldownType.CoinRewardCooldown, claimable);
        Assert.Equal("30", timers.VideoAdRewardCooldownRemaining(VideoAdCooldownType.CoinRewardCooldown));

        var restarted = Boot(clock);
        Assert.False(restarted.IsVideoRewardReady(VideoAdCooldownType.CoinRewardCooldown));

        clock.Tick(1800);
        Assert.True(restarted.IsVideoRewardReady(VideoAdCooldownType.CoinRewardCooldown));
        Assert.Equal(string.Empty, restarted.VideoAdRewardCooldownRemaining(VideoAdCooldownType.CoinRewardCooldown));
        Assert.Contains(VideoAdCooldownType.CoinRewardCooldown, claimable);
    }
}
