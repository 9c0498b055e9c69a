/*
 * Sets up the dependency container for the world map scene. It declares the scene's signals, binds
 * settings and scene references, adds controller components to the installer's own game object,
 * spawns UI, camera and pooling objects, and registers factories for zones, encounter nodes and
 * node views. Bindings marked NonLazy are built as soon as the container starts, and the rest are
 * built on first resolve. The camera travel effects resolve the camera source provider, so the
 * planetary camera always exists before the effects are parented to it.
 */
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.CameraTools;
using DALRARA.SwitchBlade.Util;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

/// <summary>
/// The serialized fields are prefabs and scene objects handed to the container. The two galaxy
/// managers are read only inside the GalaxyProgress callback, at resolve time rather than at
/// install time.
/// </summary>
public class MMMWorldMapSceneInstaller : MonoInstaller
{
    public const string kCameraIdPlanetary = "planetary";
    public const string kCameraIdNodes = "nodes";

    [SwitchBladeInject]
    private MMMSaveManager saveManager;
    [SwitchBladeInject]
    private PendingGalaxyManager pendingGalaxyManager;
    [SwitchBladeInject]
    private GalaxyProgressManager galaxyProgressManager;

    [SerializeField]
    private NodeResourcesScriptable nodeResources;

    [SerializeField]
    private WorldMapPlanetaryCamera prefabPlanetaryCameraHandle;
    [SerializeField]
    private WorldMapPlanetaryCamera prefabPlanetaryFocusCameraHandle;
    [SerializeField]
    private FocusCameraHandle prefabPlanetaryFocusRestCameraHandle;

    [SerializeField]
    private InteractiveCamera prefabNodeCameraHandle;
    [SerializeField]
    private FocusCameraHandle prefabNodeFocusRestCameraHandle;

    [SerializeField]
    private WorldMapCameraTravelEffects prefabTravelEffects;

    [SerializeField]
    private MMMWorldMapPlanetController planetController;

    [SerializeField]
    private Camera prefabPlanetaryCamera;
    [SerializeField]
    private Camera prefabNodeCamera;

    [SerializeField]
    private WorldMapSettingsScriptable settings;

    /// <inheritdoc />
    public override void InstallBindings()
    {
        MMMAnalyticsContextInstaller.Install(Container, "world_map");

        // Signals must be declared before any component that subscribes to or fires them is
        // resolved. For example, the scrolling controller listens to NodeSelectedSignal and fires
        // ZoneTransitionInFinishedSignal.
        Container.DeclareSignal<NodeSelectedSignal>();
        Container.DeclareSignal<NodeCompletedSignal>();
        Container.DeclareSignal<ZoneTransitionInFinishedSignal>();
        Container.DeclareSignal<NextZoneUnlockedSignal>();

        Container.Bind<WorldMapSettingsScriptable>()
            .FromInstance(settings);

        Container.BindInterfacesAndSelfTo<NodeResourcesScriptable>()
            .FromInstance(nodeResources);

        // Because of AsSingle, the callback runs once, on first resolve. It uses whichever galaxy
        // is pending at that moment, so PendingGalaxy must already be set, and it gets that
        // galaxy's progress or creates it.
        Container.BindInterfacesAndSelfTo<GalaxyProgress>()
            .FromMethod((context) =>
            {
                return galaxyProgressManager.GetOrCreateGalaxyProgress(pendingGalaxyManager.PendingGalaxy.GalaxyId);
            })
            .AsSingle();

        // FromNewComponentOn(gameObject) adds the component to the installer's own game object.
        // NonLazy ones are created at container start even if nothing injects them.
        Container.Bind<WorldMapHarness>()
            .FromNewComponentOn(gameObject)
            .AsSingle()
            .NonLazy();

        Container.BindInterfacesAndSelfTo<MMMWorldMapInitializer>()
            .FromNewComponentOn(gameObject)
            .AsSingle()
            .NonLazy();

        Container.Bind<WorldMapStartupController>()
            .FromNewComponentOn(gameObject)
            .AsSingle();

        Container.Bind<WorldMapNodeUnlocker>()
            .FromNewComponentOn(gameObject)
            .AsSingle()
            .NonLazy();

        Container.Bind<RenroRiaMultiTouchService>()
            .FromNewComponentOnNewGameObject()
            .AsSingle()
            .NonLazy();

        Container.Bind<MMMWorldMapScrollingController>()
            .FromNewComponentOn(gameObject)
            .AsSingle();

        Container.Bind<MMMWorldMapPlanetController>().FromInstance(planetController);

        Container.Bind<WorldMapDebugProvider>().AsSingle();

        Container.Bind<ProgressionMapPanel>()
            .FromComponentInNewPrefabResource("Prefabs/UI/ProgressionMapPanel")
            .AsSingle()
            .NonLazy();

        // Any injected bare Transform resolves to the pooling service's transform, and resolving
        // it also creates the pooling service.
        Container.Bind<Transform>()
            .FromResolveGetter<PoolingService>((context) => context.transform)
            .AsSingle();
        
        Container.Bind<PoolingService>()
            .FromResolveGetter<IInstantiator>((context) => context.InstantiateComponentOnNewGameObject<PoolingService>("Pooling Service"))
            .AsSingle();

        Container.Bind<ProgressionMapArea>()
            .FromComponentInNewPrefabResource("Prefabs/UI/ProgressionMapArea")
            .AsSingle()
            .NonLazy();
        
        Container.Bind<GameHud>()
            .FromComponentInNewPrefabResource("Prefabs/UI/GameHud")
            .AsSingle()
            .NonLazy();

        // These bindings are not single. Each request searches the injected object's parents for
        // the first matching component, so the result depends on where the injectee sits in the
        // hierarchy.
        Container.Bind<IStarTierProvider>()
            .FromFirstComponentInParents<IStarTierProvider>();

        Container.Bind<ISelectableElementProvider>()
            .FromFirstComponentInParents<ISelectableElementProvider>();
            
        Container.Bind<ParticleEffectLibrary>()
            .FromNewComponentOnNewGameObject()
            .AsSingle();
            
        Container.Bind<ParticleEffectsPanel>()
            .FromComponentInNewPrefabResource("Prefabs/UI/ParticleEffectsPanel")
            .AsSingle()
            .NonLazy();

        Container.Bind<ParticleEffect>()
            .FromFirstComponentInParents<ParticleEffect>();

        Container.Bind<CanvasCameraDepthHandler>()
            .FromFirstComponentInParents<CanvasCameraDepthHandler>();

        Container.Bind<ProgressionMapPanelRewardComp.Factory>().AsSingle();
        Container.Bind<FillableSlotAvatarSprite.Factory>().AsSingle();
        Container.Bind<FillableSlotAvatarSpine.Factory>().AsSingle();
        Container.Bind<ProgressionMapLotteryAvatar.Factory>().AsSingle();

        Container.Bind<IWorldMapTouchQuerier>()
            .To<MMMWorldMapTouchQuerier>()
            .FromNewComponentOn(gameObject)
            .AsSingle();

        Container.BindInterfacesAndSelfTo<WorldMapTouchTranslator>()
            .FromNewComponentOn(gameObject)
            .AsSingle()
            .NonLazy();

        Container.Bind<WorldMapTouchHandler>()
            .FromNewComponentOn(gameObject)
            .AsSingle()
            .NonLazy();

        Container.BindInterfacesTo<WorldMapNodeSelector>()
            .FromNewComponentOn(gameObject)
            .AsSingle()
            .NonLazy();

        Container.Bind<EventSystem>()
            .FromComponentInNewPrefabResource("Prefabs/EventSystem")
            .AsSingle()
            .NonLazy();

        // Resolves to a component on the same game object as the object being injected.
        Container.Bind<IQueueableActionResponder>().FromComponentSibling();
        Container.BindInterfacesAndSelfTo<MMMWorldMapActionQueue>().AsSingle();

        // Collects the plain WorldMapNode from each MMM node in list order and builds the core
        // zone from the zone id, those nodes and the container's IZonePersistence. It then wraps
        // that zone with the zone data and the original node list.
        Container.BindFactory<WorldMapZoneScriptable, List<MMMMapNode>, MMMMapZone, LimaxMapZoneFactory>().FromMethod((container, zoneData, nodeList) =>
        {
            var baseNodes = new List<WorldMapNode>();
            foreach (MMMMapNode node in nodeList)
            {
                baseNodes.Add(node.BaseNode);
            }
            var worldMapZone = new WorldMapZone(zoneData.Id, container.Resolve<IZonePersistence>(), baseNodes);
            var limaxZone = new MMMMapZone(worldMapZone, zoneData, nodeList);
            return limaxZone;
        });

        Container.Bind<BackButton.Factory>().AsSingle();

        // Each node this factory creates instantiates the encounter node prefab from nodeResources
        // with its own subcontainer, which MMMEncounterNodeInstaller sets up. The
        // MMMMapNodeEncounter is then resolved from that subcontainer.
        Container.BindFactory<WorldMapNode.WorldMapNodeConfiguration, WorldMapZoneScriptable, WorldMapNodeEncounterScriptable, MMMMapNodeViewInfo, MMMMapNodeEncounter, EncounterNodeFactory>().
            FromSubContainerResolve().ByNewPrefab<MMMEncounterNodeInstaller>(nodeResources.PrefabEncounterNode);

        Container.Bind<MMMNodeView>().FromComponentInParents(false);
        Container.Bind<MMMNodeViewTemplate<MMMMapNodeEncounter, MMMNodeViewEncounter>.Factory>().AsSingle();
        // The template is the game object of the first MMMNodeViewEncounter found inside the
        // ProgressionMapArea prefab asset, loaded at install time. Because of WhenInjectedInto,
        // only the node view template factory receives this GameObject.
        Container.Bind<GameObject>().FromInstance(Resources.Load<GameObject>("Prefabs/UI/ProgressionMapArea").GetComponentInChildren<MMMNodeViewEncounter>().gameObject).AsSingle().WhenInjectedInto<MMMNodeViewTemplate<MMMMapNodeEncounter, MMMNodeViewEncounter>.Factory>();

        // The UI camera comes from the already-bound UICamera. The planetary and node cameras are
        // new instances of the serialized prefabs, and each gets a CameraHandler added to its own
        // game object.
        Container.Bind<IWorldMapCameraSourceProvider>().FromMethod(c =>
        {
            var provider = new WorldMapCameraSourceProvider();

            var uiRawCam = c.Container.Resolve<UICamera>();
            provider.UIRawCamera = uiRawCam.Camera;

            provider.PlanetaryRawCamera = c.Container.InstantiatePrefabForComponent<Camera>(prefabPlanetaryCamera);
            provider.PlanetaryHandler = new CameraSource()
            {
                CameraHandler = c.Container.InstantiateComponent<CameraHandler>(provider.PlanetaryRawCamera.gameObject),
            };

            provider.NodeRawCamera = c.Container.InstantiatePrefabForComponent<Camera>(prefabNodeCamera);
            provider.NodeHandler = new CameraSource()
            {
                CameraHandler = c.Container.InstantiateComponent<CameraHandler>(provider.NodeRawCamera.gameObject),
            };

            return provider;
        }).AsSingle().NonLazy();

        // The planetary focus handle starts inactive. The two focus rest handles are instantiated
        // into the scene but not assigned to the provider.
        Container.Bind<IWorldMapCameraHandleProvider>().FromMethod(c =>
        {
            var provider = new WorldMapCameraHandleProvider();

            provider.PlanetaryCameraHandle = c.Container.InstantiatePrefabForComponent<WorldMapPlanetaryCamera>(prefabPlanetaryCameraHandle);
            provider.PlanetaryFocusCameraHandle = c.Container.InstantiatePrefabForComponent<WorldMapPlanetaryCamera>(prefabPlanetaryFocusCameraHandle);
            provider.PlanetaryFocusCameraHandle.gameObject.SetActive(false);

            provider.NodeCameraHandle = c.Container.InstantiatePrefabForComponent<InteractiveCamera>(prefabNodeCameraHandle);
            var planetaryFocusRestHandle = c.Container.InstantiatePrefabForComponent<FocusCameraHandle>(prefabPlanetaryFocusRestCameraHandle);
            var nodeFocusRestHandle = c.Container.InstantiatePrefabForComponent<FocusCameraHandle>(prefabNodeFocusRestCameraHandle);

            return provider;
        }).AsSingle().NonLazy();

        // Parenting the effects under the planetary camera's transform makes them move with it.
        // This binding is not NonLazy, so it runs on first injection.
        Container.Bind<WorldMapCameraTravelEffects>().FromMethod(c =>
        {
            var planetaryRawCam = c.Container.Resolve<IWorldMapCameraSourceProvider>().PlanetaryRawCamera;

            //attach travel effects to the planetary camera
            var effect = c.Container.InstantiatePrefabForComponent<WorldMapCameraTravelEffects>(prefabTravelEffects, planetaryRawCam.transform);

            return effect;

        }).AsSingle();
    }
}

/// <summary>
/// Create takes the leading type arguments in order and returns the last one. The construction
/// logic is the FromMethod and subcontainer bindings in the installer.
/// </summary>
public class LimaxMapZoneFactory : Factory<WorldMapZoneScriptable, List<MMMMapNode>, MMMMapZone> { };
public class EncounterNodeFactory : Factory<WorldMapNode.WorldMapNodeConfiguration, WorldMapZoneScriptable, WorldMapNodeEncounterScriptable, MMMMapNodeViewInfo, MMMMapNodeEncounter> { };
