using UnityEngine;
using Xunit;

public class NodeRewardTests : EngineTest
{
    [Fact]
    public void NodeRewardsScaleWithTheHighestEnemyLevelAndGiveTheFirstTimeRewardOnce()
    {
        var container = PlayerDataBoot.Start();
        var generator = container.Resolve<NodeRewardGenerator>();
        var constants = container.Resolve<GameConstantsScriptable>();
        var zone = Resources.Load<WorldMapZoneScriptable>("ScriptableObjects/WorldMap/Zones/zone01");
        var node = (WorldMapNodeEncounterScriptable)zone.Nodes[2];
        var recipes = container.Resolve<CombatCharacterInstanceRecipe.FactoryFromCombatTemplate>();
        int highestLevel = 0;
        foreach (var enemy in node.EnemyInstances)
        {
            highestLevel = Mathf.Max(highestLevel, recipes.Create(node.DifficultyLevel, enemy).CharacterRecipe.Progress.Level.Current);
        }
        Assert.True(highestLevel > constants.GetCharacterLevelForDifficultyRating(node.DifficultyLevel));

        RewardInformation first = generator.GenerateRewardInformation(zone, node, true);
        RewardInformation repeat = generator.GenerateRewardInformation(zone, node, false);

        int levelXp = constants.GetXpEarnedFromCharacter(highestLevel);
        Assert.Equal(node.FirstTimeFixedReward.XPReward + levelXp, first.fixedReward.XPReward);
        Assert.Equal(zone.ZoneFixedReward.XPReward + levelXp, repeat.fixedReward.XPReward);
        Assert.Contains(first.fixedReward.CurrencyRewards, c => c.Type == CurrencyType.BasicCurrency && c.Amount == Mathf.RoundToInt(constants.VictoryBaseCurrencyPerEnemyLevel * highestLevel));
        Assert.Contains(repeat.fixedReward.CurrencyRewards, c => c.Type == CurrencyType.BasicCurrency && c.Amount == zone.ZoneFixedReward.CurrencyRewards[0].Amount);
        Assert.Contains(first.fixedReward.CurrencyRewards, c => c.Type == CurrencyType.PremiumCurrency && c.Amount == node.FirstTimeFixedReward.CurrencyRewards[0].Amount);
        Assert.Contains(repeat.fixedReward.CurrencyRewards, c => c.Type == CurrencyType.PremiumCurrency && c.Amount == highestLevel);
        Assert.Equal(zone.ZoneLotteryReward.MaxRoll, first.lotteryReward.MaxRoll);
    }
}
