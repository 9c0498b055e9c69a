using DALRARA.SwitchBlade.SaveLoad;
using Zenject;

// Binds the player-data services exactly as RenroRiaBootstrapInstaller does.
public static class PlayerDataBoot
{
    public static DiContainer Start()
    {
        var container = new DiContainer();
        container.Bind<ISaveStackConfigMapper>().To<MMMSaveStackConfigMapper>().AsSingle();
        Installer<EasySave2RedundantSaveStackInstaller>.Install(container);
        container.Bind<EconTransactionFactory>().AsSingle();
        container.Bind<GameConstantsScriptable>().FromNewScriptableObjectResource("GameConstants").AsSingle();
        container.BindInterfacesAndSelfTo<MMMSaveManager>().AsSingle().NonLazy();
        container.Bind<RenroRiaScriptableDatabase>().AsSingle().NonLazy();
        container.Bind<InventorySaveManager>().AsSingle().NonLazy();
        container.Bind<Inventory>().AsSingle().NonLazy();
        container.Bind<ITimeService>().To<TimeService>().FromNewComponentOnNewGameObject().AsSingle();
        container.Bind<CrystalManager>().AsSingle().NonLazy();
        container.Bind<RewardManager>().AsSingle().NonLazy();
        container.Bind<CharacterStats.Factory>().AsSingle();
        container.Bind<StartingProfileScriptable>()
            .FromScriptableObjectResource("ScriptableObjects/Inventory/StartingInventoryProfile")
            .AsSingle();
        container.Bind<PreferenceManager>().AsSingle();
        container.Bind<PlayerProfileManager>().AsSingle();
        return container;
    }
}
