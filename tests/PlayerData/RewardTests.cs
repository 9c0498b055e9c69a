using System.Collections.Generic;
using System.Linq;
using Xunit;

public class RewardTests : EngineTest
{
    [Fact]
    public void RewardsRollFixedAndLotteryAndAreCollectedIntoTheInventory()
    {
        var container = PlayerDataBoot.Start();
        var inventory = container.Resolve<Inventory>();
        var rewardManager = container.Resolve<RewardManager>();
        var transaction = container.Resolve<EconTransactionFactory>().Create();
        var hero = inventory.GetAllCharacters()[0];
        inventory.LevelCharacter(null, hero.ItemInformation.InstanceID, 9);

        var fixedRewards = new FixedRewards { XPReward = 120 };
        fixedRewards.FixedWeaponRewards.Add(new FixedWeaponReward { weaponId = "red_sword", level = 1, starTier = 3 });
        fixedRewards.FixedCrystalRewards.Add(new FixedCrystalReward { crystalId = "crystal_common" });
        fixedRewards.CurrencyRewards.Add(new Currency(CurrencyType.BasicCurrency, 70));
        var lottery = new LotteryRewards();
        lottery.LotteryCharacterRewards.Add(new LotteryCharacterReward { percentChance = 1, characterRewardTags = new List<CharacterRewardTag> { CharacterRewardTag.Champion, CharacterRewardTag.InternalTierS }, starTier = 5 });

        PendingRewards pending = rewardManager.GetRewards(fixedRewards, lottery);
        Assert.Equal("hero_legend", pending.pendingCharacterRewards.Single().characterBase.BaseID);
        CollectedRewards collected = rewardManager.CollectRewards(transaction, 7, hero.ItemInformation.InstanceID);

        Assert.Equal(5, collected.collectedCharacterRewardItem.Single().Progress.StarTier.Current);
        Assert.Equal("red_sword", collected.collectedWeaponRewardItem.Single().Representation.WeaponBase.BaseID);
        Assert.Equal("crystal_common", collected.collectedCrystalRewardItem.Single().CrystalBase.BaseID);
        Assert.Equal(60, collected.collectedXpRewards[hero.ItemInformation.InstanceID]);
        Assert.Equal(570, inventory.GetCurrency(CurrencyType.BasicCurrency));
        Assert.Equal(3, collected.GetAllInstanceID().Count);
        Assert.Single(transaction.ItemsReceived.Characters);

        var restarted = PlayerDataBoot.Start().Resolve<Inventory>();
        Assert.Equal(2, restarted.GetAllCharacters().Count);
        Assert.Equal(570, restarted.GetCurrency(CurrencyType.BasicCurrency));
        Assert.Empty(rewardManager.CollectRewards(null).collectedCharacterRewardItem);
    }

    [Fact]
    public void TopTierPityGrowsOnLowerWinsResetsOnTopWinAndIsKept()
    {
        var container = PlayerDataBoot.Start();
        var rewardManager = container.Resolve<RewardManager>();
        var profile = container.Resolve<PlayerProfileManager>();
        var info = new RewardManager.GetRewardsAdditionalInfo { DropRateModifierContribution = 0.25f, WillResetDropRateModifier = true };
        var lowTier = new LotteryRewards();
        lowTier.LotteryCharacterRewards.Add(new LotteryCharacterReward { percentChance = 1, characterRewardTags = new List<CharacterRewardTag> { CharacterRewardTag.GeneralPool }, starTier = 2 });

        rewardManager.GetRewards(null, lowTier, info);
        rewardManager.GetRewards(null, lowTier, info);
        Assert.Equal(1.5f, profile.TopTierDropRateModifier, 3);
        Assert.Equal(0.5f, rewardManager.ComputeTopTierDropRateAdjustMent(1f), 3);
        Assert.Equal(1.5f, PlayerDataBoot.Start().Resolve<PlayerProfileManager>().TopTierDropRateModifier, 3);

        var topTier = new LotteryRewards();
        topTier.LotteryCharacterRewards.Add(new LotteryCharacterReward { percentChance = 1, characterRewardTags = new List<CharacterRewardTag> { CharacterRewardTag.Champion }, starTier = 5 });
        rewardManager.GetRewards(null, topTier, info);
        Assert.Equal(1f, profile.TopTierDropRateModifier, 3);
    }

    [Fact]
    public void PreviewsListPossibleRewardsAndTheBestFixedOne()
    {
        var container = PlayerDataBoot.Start();
        var rewardManager = container.Resolve<RewardManager>();
        var constants = container.Resolve<GameConstantsScriptable>();

        var chances = rewardManager.GetPossibleLotteryChancesAndRewards(constants.FallbackLotteryReward);
        Assert.Equal(4, chances.Count);
        Assert.Equal(0.1f, chances[0].Chance, 3);
        Assert.Equal("crystal_common", ((ICrystalBase)chances[0].Rewards.Single()).BaseID);
        Assert.Equal(new[] { "hero_blue", "hero_legend" }, chances[1].Rewards.Cast<ICharacterBase>().Select((c) => c.BaseID).OrderBy((s) => s));

        var loadout = rewardManager.GetCrystalRewardsLoadout(null, constants.FallbackLotteryReward);
        Assert.Equal(new[] { 0, 1, 2, 5 }, loadout.Keys);

        var fixedRewards = new FixedRewards();
        fixedRewards.FixedCharacterRewards.Add(new FixedCharacterReward { characterId = "hero_red", level = 3, starTier = 2 });
        fixedRewards.FixedCharacterRewards.Add(new FixedCharacterReward { characterId = "hero_legend", level = 1, starTier = 4 });
        Assert.Equal("hero_legend", ((ICharacterBase)rewardManager.GetHighestValueFixedReward(fixedRewards)).BaseID);
        fixedRewards.FixedCrystalRewards.Add(new FixedCrystalReward { crystalId = "crystal_common" });
        Assert.Equal("crystal_common", ((ICrystalBase)rewardManager.GetHighestValueFixedReward(fixedRewards)).BaseID);
    }
}
