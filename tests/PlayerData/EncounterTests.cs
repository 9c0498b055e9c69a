using System.Linq;
using DALRARA.SwitchBlade.LocalizationTools;
using Xunit;
using Zenject;

public class EncounterTests : EngineTest
{
    [Fact]
    public void DefaultEncounterIsBuiltFromTheLoadoutAndMadePending()
    {
        var container = PlayerDataBoot.Start();
        var inventory = container.Resolve<Inventory>();
        var legendBase = container.Resolve<RenroRiaScriptableDatabase>().GetCharacterBase("hero_legend");
        inventory.EquipCharacter(2, inventory.AddCharacter(null, legendBase, 4, 5));

        IEncounterInstance encounter = container.Resolve<EncounterFactoryDefault>().Create();
        var pending = container.Resolve<PendingEncounterManager>();
        pending.SetPendingEncounter(encounter);

        Assert.Same(encounter, pending.PendingEncounter);
        Assert.Equal(GameMode.AdHoc, encounter.EncounterSource.GameMode);
        Assert.Equal("menu", encounter.EncounterSource.SceneToAdvanceTo.LevelID);
        Assert.Equal(inventory.GetNumEquippedCharacters(), encounter.LeftTeam.Characters.Count);
        Assert.Contains(encounter.LeftTeam.Characters, c => c.CharacterRecipe.Representation.CharacterBase == legendBase);
        Assert.Equal(container.Resolve<TeamDifficultyHelper>().CalculatePlayersApproximateCurrentLoadoutDifficulty(), encounter.LeftTeam.Difficulty);
        Assert.Same(container.Resolve<GameConstantsScriptable>().FallbackFixedReward, encounter.FixedRewards);
        Assert.Same(container.Resolve<GameConstantsScriptable>().FallbackLotteryReward, encounter.LotteryRewards);

        bool won = false;
        encounter.CompletionPromise.Done(result => won = result.Outcome == EncounterOutcome.win);
        encounter.Resolve(new EncounterResult(EncounterOutcome.win));
        encounter.Reject();
        Assert.True(won);
        Assert.True(encounter.CompletionPromise.IsResolved());
    }

    [Fact]
    public void QuickPlayEncounterPicksOpponentsFromThePoolAtTheAskedDifficulty()
    {
        var container = PlayerDataBoot.Start();
        var settings = container.Resolve<QuickPlaySettingsScriptable>();
        var constants = container.Resolve<GameConstantsScriptable>();
        float teamDifficulty = container.Resolve<TeamDifficultyHelper>().CalculatePlayersApproximateCurrentLoadoutDifficulty();
        var factory = container.Resolve<EncounterFactoryQuickPlay>();

        IEncounterInstance encounter = factory.Create(new QuickPlayEncounterConfig { Difficulty = teamDifficulty + 12f, MaxOpponents = 2 });
        container.Resolve<PendingEncounterManager>().SetPendingEncounter(encounter);

        Assert.Equal(GameMode.QuickPlay, encounter.EncounterSource.GameMode);
        Assert.Equal("menu", encounter.EncounterSource.SceneToAdvanceTo.LevelID);
        Assert.Equal(teamDifficulty, encounter.LeftTeam.Difficulty);
        Assert.Equal(teamDifficulty + 12f, encounter.RightTeam.Difficulty);
        Assert.Equal(2, encounter.RightTeam.Characters.Select(c => c.CharacterRecipe.Representation.CharacterBase).Distinct().Count());
        foreach (var opponent in encounter.RightTeam.Characters)
        {
            var template = settings.CharacterPool.Characters.Single(t => t.CharacterBase == opponent.CharacterRecipe.Representation.CharacterBase);
            int level = System.Math.Max(1, constants.GetCharacterLevelForDifficultyRating(teamDifficulty + 12f) + template.CharacterArchtype.CharacterLevelOffset);
            Assert.Equal(level, opponent.CharacterRecipe.Progress.Level.Current);
            Assert.NotNull(opponent.CombatAI);
            Assert.Equal(template.WeaponLoadout.Count, opponent.CharacterRecipe.Equipment.EquippedWeapons.Count);
        }
        Assert.Equal(System.Math.Round(constants.FallbackFixedReward.XPReward * settings.expMultiplier), encounter.FixedRewards.XPReward);
        Assert.Equal(constants.FallbackFixedReward.CurrencyRewards[0].Amount * settings.currencyMultiplier, encounter.FixedRewards.CurrencyRewards[0].Amount);
        Assert.Equal(100, constants.FallbackFixedReward.CurrencyRewards[0].Amount);
        Assert.Same(settings.LotteryRewardsPerMatch, encounter.LotteryRewards);

        Assert.Equal(settings.CharacterPool.Characters.Count, factory.Create(new QuickPlayEncounterConfig { Difficulty = 1f, MaxOpponents = 10 }).RightTeam.Characters.Count);
        Assert.Single(factory.Create(new QuickPlayEncounterConfig { Difficulty = 1f, MaxOpponents = 0 }).RightTeam.Characters);
    }
}
