using System.Collections.Generic;
using System.Linq;
using DALRARA.SwitchBlade.AnalyticsService;
using DALRARA.SwitchBlade.LocalizationTools;
using DALRARA.SwitchBlade.Ads;
using DALRARA.SwitchBlade.Ads.SuperSonic;
using DALRARA.SwitchBlade.WarpPipe;
using DALRARA.SwitchBlade.WaterfallAds;
using DeltaDNA;
using UnityEngine;
using Zenject;

// The bootstrap's menu services as RenroRiaBootstrapInstaller and MMMStartSceneInstaller bind them, and SceneMenu built on them with MMMMenuInstaller.
public static class MenuBoot
{
    public static DiContainer Bootstrap()
    {
        var container = PlayerDataBoot.Start();
        Installer<ZenjectLocalizationMappingInstaller>.Install(container);
        container.Bind<ILanguageService>().To<SystemLanguageService>().AsSingle();
        Installer<ZenjectLocalizationResourcesInstaller>.Install(container);
        container.Bind<MMMLocalizationHelper>().AsSingle();
        container.Bind<ILocalizationXMLParser>().To<GeneralLocalizationXMLParser>().AsSingle();
        container.Bind<ILocalizationAssetLocationMapper>().FromInstance(new LocalizationMapper("Localization"));
        container.Bind<IDeltaDNAConfigMapper>().To<RenroRiaDeltaDNAMapper>().AsSingle();
        container.Bind<DeltaDNAService>().AsSingle();
        MMMAnalyticsContextInstaller.Install(container, MMMAnalyticsContexts.Global.ContextName);
        container.Bind<IAnalyticsEventReporter>().To<MMMAnalyticsReporter>().AsSingle();
        container.Bind<AnalyticsDataManager>().To<AnalyticsDataManager>().AsSingle();
        container.Bind<List<NavigablePanelScriptable>>().FromMethod(
            (c) => Resources.LoadAll<NavigablePanelScriptable>("ScriptableObjects/NavigablePanels")
                .OrderBy((s) => s.SortingIndex)
                .ToList()).AsSingle();
        container.Bind<RenroRiaSceneDatabase>().AsSingle();
        container.Bind<MMMNavigablePanelDatabase>().AsSingle();
        container.Bind<MMMAnnouncementDatabase>().AsSingle();
        BindInterfaceServices(container);
        container.Bind<PendingEncounterManager>().AsSingle();
        container.Bind<EncounterFactoryDefault>().AsSingle();
        container.Bind<EncounterFactoryQuickPlay>().AsSingle();
        container.Bind<MMMGalaxyMapDatabase>().AsSingle();
        container.Bind<GalaxyProgressManager>().AsSingle();
        container.Bind<PendingGalaxyManager>().AsSingle();
        container.Bind<NodeRewardGenerator>().AsSingle();
        container.Bind<QuickPlaySettingsScriptable>()
            .FromScriptableObjectResource("ScriptableObjects/QuickPlay/QuickPlaySettings").AsSingle();
        container.Bind<TeamDifficultyHelper>().AsSingle();
        WarpPipeZenjectInstaller.Install(container);
        Installer<ZenjectAdMobInstaller>.Install(container);
        container.Bind<IAdmobPlacementMapper>().To<DFPPlacementMapper>().AsSingle();
        container.Bind<MMMWaterfallAdManager>().AsSingle();
        container.Bind<WaterfallAdsService>().AsSingle();
        container.Bind<IWaterfallAdsService>().To<WaterfallAdsService>().FromResolve();
        container.Bind<IAdServer>().WithId("admob").To<AdmobAdServer>().AsSingle();
        container.Bind<IAdServer>().WithId("superSonic").To<SuperSonicAdServer>().AsSingle();
        container.Bind<MMMAdPlacements>().AsSingle();
        container.Bind<ISuperSonicAPIKey>().To<MMMSuperSonicAPIKey>().AsSingle();
        container.Bind<ISuperSonicUserID>().To<MMMSuperSonicUserID>().AsSingle();
        Installer<ZenjectSupersonicInstaller>.Install(container);
        GameObject phases = new GameObject("Phases");
        phases.SetActive(false);
        MMMTutorialInstaller tutorial = ScriptableObject.CreateInstance<MMMTutorialInstaller>();
        tutorial.tutorialPhases = phases.AddComponent<TutorialPhasesDescriptor>();
        container.Inject(tutorial);
        tutorial.InstallBindings();
        LoadingPanel loadingPanel = new GameObject("LoadingPanel").AddComponent<LoadingPanel>();
        loadingPanel.PanelAnimator = loadingPanel.gameObject.AddComponent<Animator>();
        loadingPanel.PanelAnimator.runtimeAnimatorController = SequencePanelRules();
        container.Bind<LoadingPanel>().FromInstance(loadingPanel);
        container.Bind<ILoadingScreen>().To<LoadingPanel>().FromResolve();
        return container;
    }

    public static void BindInterfaceServices(DiContainer container)
    {
        container.Bind<AsyncLoadManager>().FromNewComponentOnNewGameObject().AsSingle();
        container.Bind<InterfaceAnimationSpeedController>().FromNewComponentOnNewGameObject().AsSingle();
        container.Bind<PendingMenuManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
        container.Bind<CanvasCameraDepthManager>().FromNewComponentOnNewGameObject().AsSingle();
        container.Bind<UICamera>().FromComponentInNewPrefabResource("Prefabs/UICamera").AsSingle().NonLazy();
        container.Bind<BackButtonController>().FromNewComponentOnNewGameObject().AsSingle();
        container.Bind<PointyFinger.Factory>().AsSingle();
        container.Bind<ResourcesService>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
        container.Bind<AudioManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
        container.Bind<AudioPlayer>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
        container.Bind<ReverseMaskContainer.Factory>().AsSingle();
    }

    public static RuntimeAnimatorController SequencePanelRules()
    {
        RuntimeAnimatorController rules = new RuntimeAnimatorController();
        rules.AddState("SequencePanelInactive");
        rules.AddState("SequencePanelActive");
        rules.SetDefaultState(0, "SequencePanelInactive");
        rules.AddTransition(null, "Active", true, "SequencePanelActive");
        rules.AddTransition(null, "Active", false, "SequencePanelInactive");
        return rules;
    }

    public static GameObjectContext Menu(DiContainer bootstrap)
    {
        var root = new GameObject("SceneMenu");
        var navigation = new GameObject("PanelNavigationController");
        navigation.transform.SetParent(root.transform, false);
        var installer = root.AddComponent<MMMMenuInstaller>();
        installer.PanelNavigationController = navigation.AddComponent<PanelNavigationController>();
        var context = root.AddComponent<GameObjectContext>();
        context.Construct(bootstrap);
        return context;
    }
}

// Menu tests run with the menu panels' animator rules on the shared controller (navigable panels and the depth panels' default states).
public abstract class MenuTest : EngineTest
{
    protected MenuTest()
    {
        RuntimeAnimatorController rules = RuntimeAnimatorController.Shared;
        rules.Clear();
        rules.AddTransition("NavigablePanelInActive", "Active", true, "NavigablePanelActive");
        rules.AddTransition("NavigablePanelActive", "Active", false, "NavigablePanelInActive");
        rules.AddTransition("", "Active", true, "InfoPanelActive");
        rules.AddTransition("InfoPanelInactive", "Active", true, "InfoPanelActive");
        rules.AddTransition("InfoPanelActive", "Active", false, "InfoPanelInactive");
    }

    public override void Dispose()
    {
        RuntimeAnimatorController.Shared.Clear();
        base.Dispose();
    }
}
