using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DALRARA.SwitchBlade.SaveLoad;
using Xunit;

public class SaveTests : EngineTest
{
    [Fact]
    public void NewPlayerGetsTheStartingInventoryAndKeepsItAfterARestart()
    {
        var inventory = PlayerDataBoot.Start().Resolve<Inventory>();

        Assert.Equal(500, inventory.GetCurrency(CurrencyType.BasicCurrency));
        Assert.Equal(20, inventory.GetCurrency(CurrencyType.PremiumCurrency));
        var characters = inventory.GetAllCharacters();
        Assert.Equal(new[] { "hero_blue" }, characters.Select((c) => c.Representation.CharacterBase.BaseID));
        Assert.Equal("crystal_starter", inventory.GetAllCrystals().Single().CrystalBase.BaseID);
        Assert.Equal(characters.Select((c) => c.ItemInformation.InstanceID), inventory.GetEquippedCharacterInstanceIds());
        string starterWeapon = characters[0].EquippedWeapons[0].SlottedItem;
        Assert.Equal("blue_blast", inventory.GetWeapon(starterWeapon).Representation.WeaponBase.BaseID);
        inventory.DepositCurrency(null, CurrencyType.BasicCurrency, 5);

        var restarted = PlayerDataBoot.Start().Resolve<Inventory>();

        Assert.Equal(505, restarted.GetCurrency(CurrencyType.BasicCurrency));
        Assert.Equal(characters.Select((c) => c.ItemInformation.InstanceID), restarted.GetAllCharacters().Select((c) => c.ItemInformation.InstanceID));
        Assert.Equal(characters.Select((c) => c.ItemInformation.InstanceID), restarted.GetEquippedCharacterInstanceIds());
        Assert.Equal(starterWeapon, restarted.GetAllCharacters()[0].EquippedWeapons[0].SlottedItem);
        Assert.Equal(characters[0].ItemInformation.InstanceID, restarted.GetWeapon(starterWeapon).WeaponInformation.Owner);
    }

    [Fact]
    public void DamagedMainSaveFallsBackToTheNewestBackup()
    {
        var container = PlayerDataBoot.Start();
        var saveManager = container.Resolve<MMMSaveManager>();
        string path = container.Resolve<ISaveStackConfigMapper>().SaveFilePath;

        saveManager.SaveAnalyticsDict(new Dictionary<string, object> { { "BattleID", 1L } });
        saveManager.SaveAnalyticsDict(new Dictionary<string, object> { { "BattleID", 2L } });
        File.SetLastWriteTimeUtc(path + ".bk1", DateTime.UtcNow.AddHours(-1));
        saveManager.SaveAnalyticsDict(new Dictionary<string, object> { { "BattleID", 3L } });
        Assert.Equal(3L, PlayerDataBoot.Start().Resolve<MMMSaveManager>().ReadAnalyticsDict()["BattleID"]);

        byte[] damaged = File.ReadAllBytes(path);
        damaged[damaged.Length / 2] ^= 0xFF;
        File.WriteAllBytes(path, damaged);
        Assert.Equal(2L, PlayerDataBoot.Start().Resolve<MMMSaveManager>().ReadAnalyticsDict()["BattleID"]);

        File.WriteAllBytes(path + ".bk2", new byte[] { 1, 2, 3 });
        Assert.Equal(1L, PlayerDataBoot.Start().Resolve<MMMSaveManager>().ReadAnalyticsDict()["BattleID"]);

        File.Delete(path + ".bk1");
        Assert.Empty(PlayerDataBoot.Start().Resolve<MMMSaveManager>().ReadAnalyticsDict());
    }

    [Fact]
    public void DeferredSaveWritesOnceWhenItsLastLensFinishes()
    {
        var container = PlayerDataBoot.Start();
        var saveManager = container.Resolve<MMMSaveManager>();
        string path = container.Resolve<ISaveStackConfigMapper>().SaveFilePath;

        var first = saveManager.RequestDeferredSave();
        var second = saveManager.RequestDeferredSave();
        saveManager.SaveAdTimerDataDict(new Dictionary<string, object> { { "coinTimer", 12.5 } });
        saveManager.WriteGalaxyProgressionDict(new Dictionary<string, object> { { "galaxyMainStory", new Dictionary<string, object> { { "zone", "z1" } } } });
        first.Finish();
        Assert.False(File.Exists(path));

        second.Finish();
        Assert.True(File.Exists(path));
        Assert.False(File.Exists(path + ".bk1"));

        var reloaded = PlayerDataBoot.Start().Resolve<MMMSaveManager>();
        Assert.Equal(12.5, reloaded.ReadAdTimerDataDict()["coinTimer"]);
        Assert.Equal("z1", ((IDictionary<string, object>)reloaded.ReadGalaxyProgressionDict()["galaxyMainStory"])["zone"]);
    }
}
