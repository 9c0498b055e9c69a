using System.Linq;
using DALRARA.SwitchBlade.LocalizationTools;
using Xunit;
using Zenject;

public class EncounterTests : EngineTest
{
    private static DiContainer Boot()
    {
        var container = PlayerDataBoot.Start();
        Installer<ZenjectLocalizationMappingInstaller>.Install(container);
        container.Bind<ILanguageService>().To<SystemLanguageService>().AsSingle();
        Installer<ZenjectLocalizationResourcesInstaller>.Install(container);
        container.Bind<MMMLocalizationHelper>().AsSingle();
        container.Bind<ILocalizationXMLParser>().To<GeneralLocalizationXMLParser>().AsSingle();
        container.Bind<ILocalizationAssetLocationMapper>().FromInstance(new LocalizationMapper("Localization"));
        Installer<CharacterInstanceRecipeFactoryInstaller>.Install(container);
        Installer<CombatCharacterInstanceRecipeFactoryInstaller>.Install(container);
        Installer<WeaponInstanceRecipeFactoryInstaller>.Install(container);
        container.Bind<RenroRiaSceneDatabase>().AsSingle().NonLazy();
        container.Bind<PendingEncounterManager>().AsSingle();
        container.Bind<EncounterFactoryDefault>().AsSingle();
        container.Bind<TeamDifficultyHelper>().AsSingle();
        return container;
    }

    [Fact]
    public void DefaultEncounterIsBuiltFromTheLoadoutAndMadePending()
    {
        var container = Boot();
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
}
