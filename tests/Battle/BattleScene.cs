using System.Linq;
using System.Reflection;
using DALRARA.SwitchBlade.CameraTools;
using DALRARA.SwitchBlade.GameSystems.TileMatchingSystem;
using DALRARA.SwitchBlade.Util;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

// The match scene's combat bindings as MMMMatchInstaller gives them, over the menu bootstrap and the board of BoardSceneTestInstaller.
public class BattleSceneTestInstaller : MonoInstaller
{
    public IEncounterInstance Encounter;
    public Camera CombatCamera;

    public override void InstallBindings()
    {
        Container.Bind<AssetRetrievalServiceConfig>().FromInstance(new AssetRetrievalServiceConfig("LiveOps/LiveConfigs"));
        Container.Bind<IAssetRetrievalService>().To<AssetRetrievalService>().AsSingle();
        Container.Bind<IEncounterInstance>().FromInstance(Encounter);
        Container.BindFactory<Transform, EncounterTeam, TeamType, Direction, TeamFacade, MMMCombatTeamInstaller.CustomCombatTeamFactory>()
            .FromFactory<MMMCombatTeamInstaller.CombatTeamFactory>();
        Container.Bind<EnvironmentManager>().FromNewComponentOnNewGameObject().AsSingle();
        var frameFactory = typeof(MMMMatchInstaller).GetNestedType("CustomAspectCorrectedFrameFactory", BindingFlags.NonPublic);
        Container.BindFactory<RectTransform, RectTransform, AspectCorrectedFrameFactory>()
            .FromMethod((c, frame) => ((IFactory<RectTransform, RectTransform>)c.Instantiate(frameFactory)).Create(frame));
        Container.Bind<CombatEnvironmentInstaller.CombatEnvironmentFactory>().AsSingle();
        Container.Bind(typeof(MMMTileManager).Assembly.GetType("ITileQuery")).To(typeof(MMMTileManager)).FromResolve();
        Container.Bind<CombatSystem>().FromFactory<CombatSystem.Factory>().AsSingle();
        Container.Bind<RewardVideoModalDefeat.Factory>().AsSingle();
        Container.Bind<CombatPlayerRoundSelectionUI.Factory>().AsSingle();
        Container.Bind<QueueSegmentHelper>().AsSingle();
        Container.Bind<BasicDamageTypes>().To<BasicDamageTypes>().AsSingle();
        Container.Bind<TimeDilationManager>().FromNewComponentOnNewGameObject().AsSingle();
        Container.Bind<CombatPauseGameService>().FromNewComponentOnNewGameObject().AsSingle();
        Container.Bind<IPauseGameService>().To<CombatPauseGameService>().FromNewComponentOnNewGameObject().AsSingle();
        MMMAnalyticsContextInstaller.Install(Container, "battle");
        var director = new GameObject("CombatDirector (idle)");
        director.SetActive(false);
        var idleDirector = director.AddComponent<CombatDirector>();
        Container.Bind<CombatDirector>().FromMethod(c => idleDirector);
        Container.Bind<PoolingService>().FromNewComponentOnNewGameObject().AsSingle();
        Container.Bind<Transform>().FromResolveGetter((PoolingService pool) => pool.transform).AsSingle();
        Container.Bind<ICombatColourIconMapper>().FromInstance(gameObject.AddComponent<CombatColourIconMapper>());
        Container.Bind<MatchCameraProvider>().FromInstance(gameObject.AddComponent<MatchCameraProvider>());
        Container.Bind<CharacterTurnControllerSettings>().FromInstance(new CharacterTurnControllerSettings());
        Container.Bind<PausePanel>().FromComponentInNewPrefabResource("Prefabs/UI/PausePanel").AsSingle();
        Container.Bind<BattleHUD>().FromComponentInNewPrefabResource("Prefabs/UI/BattleHUD").AsSingle();
        Container.Bind<ICameraHandlerSource>()
            .FromMethod(c => new CameraSource { CameraHandler = c.Container.InstantiateComponent<CameraHandler>(CombatCamera.gameObject) })
            .AsSingle();
        Container.Bind<ChaseCamera.Factory>().AsSingle();
        Container.Bind<CanvasCameraDepthHandler>().FromFirstComponentInParents();
        Container.Bind<GameHud>().FromComponentInNewPrefabResource("Prefabs/UI/GameHud").AsSingle().NonLazy();
        Container.Bind<BattleResultPanel.Factory>().AsSingle();
        Container.Bind<CoinRewardPanel.Factory>().AsSingle();
        Container.Bind<UnlockPanel.Factory>().AsSingle();
        Container.Bind<InventoryUI>().AsSingle().NonLazy();
        Container.BindFactory<IInventoryCharacterInstance, SequencePanelService, SelectableCharacterWrapper, SelectableCharacterWrapperFactory>();
        Container.BindFactory<IInventoryWeaponInstance, SequencePanelService, SelectableWeaponWrapper, SelectableWeaponWrapperFactory>();
        Container.BindFactory<ICrystalInstance, SequencePanelService, SelectableCrystalWrapper, SelectableCrystalWrapperFactory>();
        Container.BindFactory<ISlot, UICharacterSlot, UICharacterSlotFactory>();
        Container.BindFactory<ISlot, UICrystalSlot, UICrystalSlotFactory>();
        Container.BindFactory<IWeaponSlot, UIWeaponSlot, UIWeaponSlotFactory>();
        Container.Bind<RewardPanel.Factory>().AsSingle();
        Container.Bind<CombatShowRewardSequence.Factory>().AsSingle();
        Container.Bind<SequencePanelService>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
        Container.Bind<BreadcrumbManager>().FromNewComponentOnNewGameObject().AsSingle();
        Container.Bind<BattleEndManager>().FromNewComponentOnNewGameObject().AsSingle();
        Container.Bind<CombatCurrencyRewardManager>().To<CombatCurrencyRewardManager>().FromNewComponentOn(gameObject).AsSingle().NonLazy();
    }
}

public static class BattleScene
{
    public static DiContainer Bootstrap()
    {
        return MenuBoot.Bootstrap();
    }

    public static GameObjectContext Build(DiContainer bootstrap, IEncounterInstance encounter)
    {
        var cameraObject = new GameObject("CombatCamera");
        cameraObject.tag = "MainCamera";
        var camera = cameraObject.AddComponent<Camera>();
        camera.orthographic = true;
        new GameObject("EventSystem").AddComponent<EventSystem>();

        var root = new GameObject("Battle");
        var gridObject = new GameObject("Grid");
        gridObject.transform.SetParent(root.transform, false);
        var tileManager = gridObject.AddComponent<MMMTileManager>();
        Set(tileManager, "tiles", new[] { "Red", "Green", "Purple", "Blue" }.Select(Tile).ToList());
        Set(tileManager, "mayhemTile", Tile("Mayhem"));
        var gridManager = gridObject.AddComponent<MMMGridManager>();
        gridManager.spacing = 1;
        gridManager.gridCamera = camera;
        gridManager.defaultGridPattern = Resources.Load<GridCellPattern>("Board/DefaultGridPattern");
        var dragHandler = gridObject.AddComponent<CellDragHandler>();
        Set(gridManager, "cellDragHandler", dragHandler);

        var context = root.AddComponent<GameObjectContext>();
        root.AddComponent<BoardSceneTestInstaller>().TileManager = tileManager;
        root.AddComponent<MMMGridInstaller>();
        root.AddComponent<MatchSelectionUIInstaller>();
        var battle = root.AddComponent<BattleSceneTestInstaller>();
        battle.Encounter = encounter;
        battle.CombatCamera = camera;
        context.Construct(bootstrap);
        return context;
    }

    static MMMTileData Tile(string colour)
    {
        return Resources.Load<MMMTileData>("Tiles/Data/" + colour + "Tile");
    }

    static void Set(object target, string field, object value)
    {
        var type = target.GetType();
        while (type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) == null)
        {
            type = type.BaseType;
        }
        type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }
}
