/*
 * Registers the app-wide bindings made at startup: save stack, analytics, localization,
 * purchasing, ads, audio, inventory, encounter and galaxy data, and live-config asset retrieval,
 * largely by chaining sub-installers and binding interfaces to game-specific implementations.
 * Services marked NonLazy are built once the container finishes installing, and the others on
 * first request. The ad servers depend on whether the app runs in the editor: an offline server
 * seeded with test rewards there, AdMob and SuperSonic servers elsewhere. RenroRiaSceneDatabase,
 * also defined here, loads scene settings from Resources once and finds the one for the active
 * scene.
 */
using UnityEngine;
using DALRARA.SwitchBlade;
using System.Collections;
using DALRARA.SwitchBlade.SaveLoad;
using Zenject;
using System.Collections.Generic;
using DALRARA.SwitchBlade.Ads;
using DALRARA.SwitchBlade.Ads.SuperSonic;
using DALRARA.SwitchBlade.Dialog;
using DALRARA.SwitchBlade.Util;
using DALRARA.SwitchBlade.WaterfallAds;
using DALRARA.SwitchBlade.AppsFlyerService;
using DALRARA.SwitchBlade.LocalizationTools;
using DALRARA.SwitchBlade.IAP;
using System.Linq;
using DALRARA.SwitchBlade.AnalyticsService;
using UnityEngine.SceneManagement;

public class RenroRiaBootstrapInstaller : MonoInstaller<RenroRiaBootstrapInstaller> 
{
    public override void InstallBindings()
    {
        Installer<ActionResponderSystemBaseInstaller>.Install(Container);

        Container.Bind<ISaveStackConfigMapper>().To<MMMSaveStackConfigMapper>().AsSingle();
        Installer<EasySave2RedundantSaveStackInstaller>.Install(Container);   

        Installer<CharacterInstanceRecipeFactoryInstaller>.Install(Container);
        Installer<CombatCharacterInstanceRecipeFactoryInstaller>.Install(Container);
        Installer<WeaponInstanceRecipeFactoryInstaller>.Install(Container);

        Container.Bind<GameStartFlow>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
        
        // Installs the analytics context bindings under the "global" name; MMMAnalyticsReporter
        // then serves IAnalyticsEventReporter requests.
        MMMAnalyticsContextInstaller.Install(Container, "global");
        Container.Bind<IAnalyticsEventReporter>().To<MMMAnalyticsReporter>().AsSingle();
        Container.Bind<AnalyticsDataManager>().To<AnalyticsDataManager>().AsSingle();
        Container.Bind<GlobalAnalytics>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
        Container.Bind<TutorialAnalytics>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
        Container.Bind<EconTransactionFactory>().AsSingle();

        // The New variant gives a fresh copy of the "GameConstants" resource, so runtime changes
        // don't touch the asset, unlike the FromScriptableObjectResource bindings further down.
        Container.Bind<GameConstantsScriptable>().FromNewScriptableObjectResource("GameConstants").AsSingle();

        // Every interface MMMSaveManager implements resolves to the same single instance, built at
        // install end.
        Container.BindInterfacesAndSelfTo<MMMSaveManager>().AsSingle().NonLazy();

        // All NavigablePanelScriptable assets in that folder, loaded once on first resolve and
        // sorted ascending by SortingIndex.
        Container.Bind<List<NavigablePanelScriptable>>().FromMethod(
            (c) => Resources.LoadAll<NavigablePanelScriptable>("ScriptableObjects/NavigablePanels")
                .OrderBy((s) => s.SortingIndex)
                .ToList()).AsSingle();

        Container.Bind<RenroRiaSceneDatabase>().AsSingle().NonLazy();

        Container.Bind<MMMNavigablePanelDatabase>().AsSingle().NonLazy();
        
        Container.Bind<InterfaceAnimationSpeedController>()
            .FromNewComponentOnNewGameObject()
            .AsSingle();

        Container.Bind<MMMAnnouncementDatabase>().AsSingle();
        
        // MMMLocalizationHelper lower-cases keys before lookup; the asset location mapper is
        // constructed with "Localization".
        Installer<ZenjectLocalizationResourcesInstaller>.Install(Container);
        Container.Bind<MMMLocalizationHelper>().AsSingle();
        Container.Bind<LocalizedDialogGenerator>().AsSingle();
        Container.Bind<ILocalizationXMLParser>().To<GeneralLocalizationXMLParser>().AsSingle();
        Container.Bind<ILocalizationAssetLocationMapper>().FromInstance(new LocalizationMapper("Localization"));

        Container.Bind<MMMPurchaseDatabase>().AsSingle();
        Container.Bind<ILocalPurchaseInfoMap>().To<MMMPurchaseDatabase>().AsSingle();
        Container.Bind<IPurchaseCompensator>().To<MMMPurchaseCompensator>().AsSingle();

        // FromNew builds Config-parameterised purchase info objects by plain construction rather
        // than from a prefab.
        Container.BindFactory<VirtualCurrencyPurchaseInfo.Config, VirtualCurrencyPurchaseInfo, VirtualCurrencyPurchaseInfo.Factory>().FromNew();
        Container.Bind<MMMPurchaseCompensator>().AsSingle();
        Installer<ZenjectIAPInstaller>.Install(Container);

        Container.Bind<DALRARA.SwitchBlade.Mobile.IGooglePlayApiKeySource>().To<MMMGooglePlayApiKeySource>().AsSingle();
        Container.Bind<IAppsFlyerConfigMapper>().To<RenroRiaAppsFlyerMapper>().AsSingle();
        Installer<AppsFlyerZenjectInstaller>.Install(Container);

        Installer<ZenjectDispatcherInstaller>.Install(Container);

        Installer<ZenjectAdMobInstaller>.Install(Container);
        Container.Bind<IAdmobPlacementMapper>().To<DFPPlacementMapper>().AsSingle();

        // WaterfallAdsService is bound once, and the interface binding uses FromResolve, so
        // IWaterfallAdsService consumers get that same instance.
        Container.Bind<MMMWaterfallAdManager>().AsSingle().NonLazy();
        Container.Bind<WaterfallAdsService>().AsSingle();
        Container.Bind<IWaterfallAdsService>().To<WaterfallAdsService>().FromResolve();

        Container.Bind<AdTimerDataSaveManager>().AsSingle().NonLazy();

        Container.BindFactory<RewardedVideoInShopInfo.Config, RewardedVideoInShopInfo, RewardedVideoInShopInfo.Factory>().FromNew();

        Container.Bind<AdTimerManager>().AsSingle().NonLazy();

        // Application.isEditor is read when bindings are installed, so the ad backend is fixed for
        // this container's lifetime.
        if (UnityEngine.Application.isEditor)
        {
            // Each OfflineAdServer resolution instantiates a server through the container and
            // overrides its reward info per rewarded placement. TestRewardedInformation is read by
            // the same index as RewardedPlacements, so it needs at least as many entries.
            // MMMAdPlacements resolves at that point, so binding it after this works.
            Container.Bind<OfflineAdServer>().FromResolveGetter<MMMAdPlacements>((placements) =>
                {
                    var server = Container.Instantiate<OfflineAdServer>();

                    for (int i = 0; i < placements.RewardedPlacements.Count; i++)
                    {
                        server.OverrideHardcodedRewardInfo(placements.RewardedPlacements[i], placements.TestRewardedInformation[i]);
                    }

                    return server;
                });
            // In the editor both ad identifiers route through the OfflineAdServer binding; outside
            // it each identifier gets its own single server type.
            Container.Bind<IAdServer>().WithId("admob").To<OfflineAdServer>().FromResolve();
            Container.Bind<IAdServer>().WithId("superSonic").To<OfflineAdServer>().FromResolve();
        }
        else
        {
            Container.Bind<IAdServer>().WithId("admob").To<AdmobAdServer>().AsSingle();
            Container.Bind<IAdServer>().WithId("superSonic").To<SuperSonicAdServer>().AsSingle();
        }
        Container.Bind<MMMAdPlacements>().AsSingle();

        Container.Bind<ISuperSonicAPIKey>().To<MMMSuperSonicAPIKey>().AsSingle();
        Container.Bind<ISuperSonicUserID>().To<MMMSuperSonicUserID>().AsSingle();
        Installer<ZenjectSupersonicInstaller>.Install(Container);

        Container.Bind<PendingMenuManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();

        Container.Bind<CanvasCameraDepthManager>()
            .FromNewComponentOnNewGameObject()
            .AsSingle();
        
        Container.Bind<UICamera>()
                .FromComponentInNewPrefabResource("Prefabs/UICamera")
                .AsSingle()
                .NonLazy();

        Container.Bind<BackButtonController>().FromNewComponentOnNewGameObject().AsSingle();
        
        Container.Bind<IStarTierProvider>().FromFirstComponentInParents();
        Container.Bind<ISelectableElementProvider>().FromFirstComponentInParents();

        Container.Bind<PointyFinger.Factory>().AsSingle();

        Container.Bind<ReverseMaskContainer.Factory>().AsSingle();

        Container.Bind<RenroRiaScriptableDatabase>().AsSingle().NonLazy();

        Container.Bind<InventorySaveManager>().AsSingle().NonLazy();
        Container.Bind<Inventory>().AsSingle().NonLazy();
        Container.Bind<ITimeService>()
            .To<TimeService>()
            .FromNewComponentOnNewGameObject()
            .AsSingle();

        Container.Bind<CrystalManager>().AsSingle().NonLazy();

        Container.Bind<RewardManager>().AsSingle().NonLazy();

        Container.Bind<CharacterStats.Factory>().AsSingle();

        // Hands out the loaded Resources asset itself, so runtime changes to it affect that shared
        // asset object.
        Container.Bind<StartingProfileScriptable>()
            .FromScriptableObjectResource("ScriptableObjects/Inventory/StartingInventoryProfile")
            .AsSingle();

        Container.Bind<PendingEncounterManager>().AsSingle();
        Container.Bind<EncounterFactoryWorldMap>().AsSingle();
        Container.Bind<EncounterFactoryDefault>().AsSingle();
        Container.Bind<EncounterFactoryQuickPlay>().AsSingle();
        
        Container.Bind<MMMGalaxyMapDatabase>().AsSingle();
        Container.Bind<GalaxyProgressManager>().AsSingle();
        Container.Bind<PendingGalaxyManager>().AsSingle();
        Container.Bind<WorldMapEncounterHandler>().AsSingle();
        Container.Bind<NodeRewardGenerator>().AsSingle();
        Container.Bind<QuickPlaySettingsScriptable>()
            .FromScriptableObjectResource("ScriptableObjects/QuickPlay/QuickPlaySettings").AsSingle();

        Container.Bind<PreferenceManager>().AsSingle();
        Container.Bind<PlayerProfileManager>().AsSingle();

        Container.Bind<AudioManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
        Container.Bind<AudioPlayer>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();

        Container.Bind<ResourcesService>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();

        // WhenInjectedInto limits this config, built with the path "LiveOps/LiveConfigs", to
        // AssetRetrievalService.
        Container.Bind<AssetRetrievalServiceConfig>().
            FromInstance(new AssetRetrievalServiceConfig("LiveOps/LiveConfigs")).
            AsSingle().
            WhenInjectedInto<AssetRetrievalService>();
        
        Container.Bind<IAssetRetrievalService>()
            .To<AssetRetrievalService>()
            .AsSingle()
            .NonLazy();
        
        Container.Bind<TeamDifficultyHelper>().AsSingle();

        Installer<MMMOnlineInstaller>.Install(Container);
    }
}

/// <summary>
/// Loads every RenroRiaSceneSetting under Resources/ScriptableObjects/Scenes into a read-only list
/// at construction, plus the menu, map and battle settings by fixed path; a missing asset leaves
/// that property null.
/// </summary>
public class RenroRiaSceneDatabase
{
    public RenroRiaSceneDatabase()
    {
        AllSettings = Resources.LoadAll<RenroRiaSceneSetting>("ScriptableObjects/Scenes").ToList().AsReadOnly();
        Menu = Resources.Load<RenroRiaSceneSetting>("ScriptableObjects/Scenes/sceneMenu");
        Map = Resources.Load<RenroRiaSceneSetting>("ScriptableObjects/Scenes/sceneMap");
        Battle = Resources.Load<RenroRiaSceneSetting>("ScriptableObjects/Scenes/sceneBattle");
    }
    
    public IList<RenroRiaSceneSetting> AllSettings { get; private set; }

    public RenroRiaSceneSetting Menu { get; private set; }
    public RenroRiaSceneSetting Map { get; private set; }
    public RenroRiaSceneSetting Battle { get; private set; }

    /// <summary>
    /// Compares the active scene's name with each setting's Scene.RuntimePath and returns the first
    /// match, or null when no setting matches.
    /// </summary>
    public RenroRiaSceneSetting Current()
    {
        string currentScene = SceneManager.GetActiveScene().name;
        return AllSettings.FirstOrDefault((o) =>
        {
            return o.Scene.RuntimePath == currentScene;
        });
    }
}
