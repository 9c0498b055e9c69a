using DALRARA.SwitchBlade.AnalyticsService;
using DALRARA.SwitchBlade.LocalizationTools;
using DeltaDNA;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

// The bootstrap's services that the world map uses, bound as RenroRiaBootstrapInstaller binds them, and SceneWorldMap loaded on them.
public static class WorldMapScene
{
    public static DiContainer Boot()
    {
        DiContainer container = EncounterTests.Boot();
        container.Bind<IDeltaDNAConfigMapper>().To<RenroRiaDeltaDNAMapper>().AsSingle();
        container.Bind<DeltaDNAService>().AsSingle();
        MMMAnalyticsContextInstaller.Install(container, MMMAnalyticsContexts.Global.ContextName);
        container.Bind<IAnalyticsEventReporter>().To<MMMAnalyticsReporter>().AsSingle();
        container.Bind<AnalyticsDataManager>().To<AnalyticsDataManager>().AsSingle();
        MenuBoot.BindInterfaceServices(container);
        container.Bind<EncounterFactoryWorldMap>().AsSingle();
        container.Bind<MMMGalaxyMapDatabase>().AsSingle();
        container.Bind<GalaxyProgressManager>().AsSingle();
        container.Bind<PendingGalaxyManager>().AsSingle();
        container.Bind<WorldMapEncounterHandler>().AsSingle();
        container.Bind<NodeRewardGenerator>().AsSingle();
        container.Bind<AssetRetrievalServiceConfig>().FromInstance(new AssetRetrievalServiceConfig("LiveOps/LiveConfigs")).AsSingle().WhenInjectedInto<AssetRetrievalService>();
        container.Bind<IAssetRetrievalService>().To<AssetRetrievalService>().AsSingle().NonLazy();
        GameObject phases = new GameObject("Phases");
        phases.SetActive(false);
        MMMTutorialInstaller tutorial = ScriptableObject.CreateInstance<MMMTutorialInstaller>();
        tutorial.tutorialPhases = phases.AddComponent<TutorialPhasesDescriptor>();
        container.Inject(tutorial);
        tutorial.InstallBindings();
        return container;
    }

    public static DiContainer Load(DiContainer boot)
    {
        SceneRegistry.Register("SceneWorldMap", scene => Object.Instantiate(Resources.Load<GameObject>("Prefabs/WorldMap/SceneWorldMap")));
        new ZenjectSceneLoader(boot).LoadScene("SceneWorldMap", LoadSceneMode.Additive, null, LoadSceneRelationship.Child);
        Engine.Run(3);
        return Object.FindObjectOfType<MMMWorldMapSceneInstaller>().GetComponent<SceneContext>().Container;
    }
}
