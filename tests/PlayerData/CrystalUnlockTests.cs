using System;
using Xunit;

public class CrystalUnlockTests : EngineTest
{
    [Fact]
    public void CrystalUnlocksAfterItsTime()
    {
        var container = PlayerDataBoot.Start();
        var inventory = container.Resolve<Inventory>();
        var crystals = container.Resolve<CrystalManager>();
        var timeService = container.Resolve<ITimeService>();
        var database = container.Resolve<RenroRiaScriptableDatabase>();
        string waiting = inventory.AddCrystal(null, database.GetCrystalBase("crystal_common"), false);
        string started = inventory.AddCrystal(null, database.GetCrystalBase("crystal_common"), false);

        Assert.False(crystals.IsReadyToOpen(inventory.GetCrystal(waiting)));

        Assert.True(inventory.StartCrystalUnlock(started, timeService.CurrentUTCDateTime.AddSeconds(-3000)));
        Assert.False(inventory.StartCrystalUnlock(waiting, timeService.CurrentUTCDateTime));
        Assert.True(inventory.IsCrystalEquipped(started));
        Assert.False(crystals.IsReadyToOpen(inventory.GetCrystal(started)));

        var restarted = PlayerDataBoot.Start();
        var crystal = restarted.Resolve<Inventory>().GetCrystal(started);
        Assert.InRange(restarted.Resolve<CrystalManager>().TimeRemaining(crystal).TotalSeconds, 590, 600);
        Assert.True(crystal.TimeWrapper.IsExpired(timeService.CurrentUTCDateTime.AddSeconds(601), crystal.TimeToUnlock));

        string ready = inventory.AddCrystal(null, database.GetCrystalBase("crystal_common"), true);
        Assert.True(crystals.IsReadyToOpen(inventory.GetCrystal(ready)));
    }
}
