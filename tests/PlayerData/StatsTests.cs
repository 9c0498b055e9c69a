using Xunit;

public class StatsTests : EngineTest
{
    [Fact]
    public void StatsAtLevelAndTierFollowGrowthCurvesAndTierBonuses()
    {
        var container = PlayerDataBoot.Start();
        var hero = container.Resolve<RenroRiaScriptableDatabase>().GetCharacterBase("hero_blue");
        var factory = container.Resolve<CharacterStats.Factory>();

        CharacterStats stats = factory.Create(hero, 3, 5);
        Assert.Equal(148, stats.GetStat(CharacterStatType.HealthStat).TotalStatValue);
        Assert.Equal(20, stats.GetStat(CharacterStatType.BlueStat).TotalStatValue);
        Assert.Equal(18, stats.GetStat(CharacterStatType.RedStat).TotalStatValue);
        Assert.Equal(3, stats.GetStat(CharacterStatType.MaxAttackStat).TotalStatValue);
        Assert.Equal(100, factory.Create(hero, 1, 1).GetStat(CharacterStatType.HealthStat).TotalStatValue);
        Assert.Equal(156, factory.Create(hero, 5, 5).GetStat(CharacterStatType.HealthStat).TotalStatValue);
    }

    [Fact]
    public void GivingXpLevelsUpUntilTheMaxLevel()
    {
        var container = PlayerDataBoot.Start();
        var inventory = container.Resolve<Inventory>();
        var constants = container.Resolve<GameConstantsScriptable>();
        var character = inventory.GetAllCharacters()[0];
        string id = character.ItemInformation.InstanceID;

        Assert.Equal(100, constants.CharacterXpNeededToLevel(1));
        Assert.Equal(120, constants.CharacterXpNeededToLevel(2));
        Assert.Equal(250, inventory.GiveCharacterXP(null, id, 250));
        Assert.Equal(3, character.Progress.Level.Current);
        Assert.Equal(30, character.Progress.XP.Current);

        inventory.LevelCharacter(null, id, constants.MaxCharacterLevel - 1);
        int needed = constants.CharacterXpNeededToLevel(constants.MaxCharacterLevel - 1);
        Assert.Equal(needed, inventory.GiveCharacterXP(null, id, needed + 500));
        Assert.Equal(constants.MaxCharacterLevel, character.Progress.Level.Current);
        Assert.Equal(0, inventory.GiveCharacterXP(null, id, 10));
    }
}
