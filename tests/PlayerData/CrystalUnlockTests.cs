using System;
using Xunit;

public class CrystalUnlockTests : EngineTest
{
    [Fact]
    public void CrystalUnlocksAfterItsTime()
    {
        var container = PlayerDataBoot.Start();
        var inventory = container.Resolve<Inventory>();
        var timeService = container.Resolve<ITimeService>();
        var database = container.Resolve<RenroRiaScriptableDatabase>();
        string waiting = inventory.AddCrystal(null, database.GetCrystalBase("crystal_common"), false);
        string started = inventory.AddCrystal(null, database.GetCrystalBase("crystal_common"), false);

        inventory.GetCrystalLoadOut().Set(started);
        Assert.True(inventory.StartCrystalUnlock(started, timeService.CurrentUTCDateTime.AddSeconds(-3000)));
        Assert.False(inventory.StartCrystalUnlock(waiting, timeService.CurrentUTCDateTime));

        var restarted = PlayerDataBoot.Start().Resolve<Inventory>();
        var crystal = restarted.GetCrystal(started);
        Assert.True(restarted.IsCrystalEquipped(started));
        Assert.False(crystal.TimeWrapper.IsExpired(timeService.CurrentUTCDateTime.AddSeconds(590), crystal.TimeToUnlock));
        Assert.True(crystal.TimeWrapper.IsExpired(timeService.CurrentUTCDateTime.AddSeconds(601), crystal.TimeToUnlock));
    }
}
