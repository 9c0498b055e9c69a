// The host example: plays the engine's part. It builds each scene's root objects as the scene assets would, loads SceneStart and runs frames.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Zenject;

public static class Program
{
    private const int MaxFrames = 30 * 120;

    public static int Main(string[] args)
    {
        bool quickplay = Array.IndexOf(args, "--quickplay") >= 0;
        bool debugLaunch = quickplay || Array.IndexOf(args, "--debug-launch") >= 0;
        string saveFolder = Array.Find(args, a => !a.StartsWith("--"));
        Setup(Path.GetFullPath(saveFolder ?? Path.Combine(Path.GetTempPath(), "renroria-save")));
        if (debugLaunch)
        {
            SceneManager.LoadScene("SceneDebugLaunch");
            Engine.Run(2);
            Transform menu = UnityEngine.Object.FindObjectOfType<DebugLaunchMenu>().transform;
            if (quickplay)
            {
                StandaloneInputModule.Press(menu.Find("More").gameObject);
                Engine.RunUntil(() => UnityEngine.Object.FindObjectOfType<DebugConfigurationMenu>() != null, MaxFrames);
                StandaloneInputModule.Press(UnityEngine.Object.FindObjectOfType<DebugConfigurationMenu>().transform.Find("Quickplay").gameObject);
            }
            else
            {
                StandaloneInputModule.Press(menu.Find("Launch").gameObject);
            }
        }
        else
        {
            SceneManager.LoadScene("SceneStart");
        }
        bool started = Engine.RunUntil(() => SceneManager.GetActiveScene().IsValid() && Array.IndexOf(new[] { "SceneStart", "SceneDebugLaunch", "SceneDebugConfiguration" }, SceneManager.GetActiveScene().name) < 0, MaxFrames);
        Console.WriteLine(started
            ? "Started: the first game scene is " + SceneManager.GetActiveScene().name
            : "The start stopped before the first game scene; the active scene is " + SceneManager.GetActiveScene().name);
        return started ? 0 : 1;
    }

    public static void Setup(string saveFolder)
    {
        Application.persistentDataPath = saveFolder;
        ServeLiveOps();

        SceneRegistry.Register("SceneDebugLaunch", BuildDebugLaunch);
        SceneRegistry.Register("SceneStart", BuildStart);
        SceneRegistry.Register("SceneLiveOps", scene => Context("MMMLiveOpsInstaller"));
        SceneRegistry.Register("SceneDDNASegments", scene => Context("MMMDDNASegmentsInstaller"));
        SceneRegistry.Register("SceneBootstrap", scene => Context("RenroRiaBootstrapInstaller").ScriptableObjectInstallers.Add(Resources.Load<ScriptableObjectInstaller>("Installers/TutorialInstaller")));
        SceneRegistry.Register("SceneDebugConfiguration", scene => UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/DebugMode/DebugConfigurationMenu"), Context(null).transform));
        SceneRegistry.Register("SceneMenu", BuildMenu);
        SceneRegistry.Register("SceneWorldMap", scene => UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/WorldMap/SceneWorldMap")));
        SceneRegistry.Register("SceneMatchGame", BuildMatch);
    }

    private static void BuildStart(Scene scene)
    {
        SceneContext context = new GameObject("SceneContext").AddComponent<SceneContext>();
        context.autoRun = false;
        LoadingPanel loadingPanel = new GameObject("LoadingPanel").AddComponent<LoadingPanel>();
        loadingPanel.PanelAnimator = loadingPanel.gameObject.AddComponent<Animator>();
        loadingPanel.PanelAnimator.runtimeAnimatorController = SequencePanelAnimations();
        MMMStartSceneInstaller installer = context.gameObject.AddComponent<MMMStartSceneInstaller>();
        Serialized(installer, "loadingPanel", loadingPanel);
        context.Installers.Add(installer);
        SceneStart start = new GameObject("SceneStart").AddComponent<SceneStart>();
        start.loadingPanel = loadingPanel;
        start.sceneContext = context;
    }

    private static void BuildMenu(Scene scene)
    {
        SceneContext context = Context("MMMMenuInstaller");
        GameObject navigation = new GameObject("PanelNavigationController");
        navigation.transform.SetParent(context.transform, false);
        context.GetComponent<MMMMenuInstaller>().PanelNavigationController = navigation.AddComponent<PanelNavigationController>();
        context.gameObject.AddComponent<MMMPurchaseInstaller>();
        InputBlockerInstaller codeRedeemBlock = context.gameObject.AddComponent<InputBlockerInstaller>();
        Serialized(codeRedeemBlock, "identifier", "codeRedeemBlock");
        Serialized(codeRedeemBlock, "prefabInputBlocker", Resources.Load<InputBlockingOverlay>("Prefabs/UI/InputBlockingOverlay"));
    }

    private static void BuildMatch(Scene scene)
    {
        GameObject cameraObject = new GameObject("CombatCamera");
        cameraObject.tag = "MainCamera";
        Camera camera = cameraObject.AddComponent<Camera>();
        camera.orthographic = true;
        cameraObject.AddComponent<DALRARA.SwitchBlade.CameraTools.CameraConfigComponent>();
        new GameObject("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>().gameObject.AddComponent<UnityEngine.EventSystems.StandaloneInputModule>();

        SceneContext context = Context("MMMMatchInstaller");
        context.gameObject.AddComponent<MatchSelectionUIInstaller>();
        context.gameObject.AddComponent<RenroRiaDialogInstaller>();
        context.gameObject.AddComponent<DALRARA.SwitchBlade.CameraTools.ZenjectCameraShakeMonoInstaller>().OffsetLayer = 100;
        MMMMatchInstaller installer = context.GetComponent<MMMMatchInstaller>();
        MatchCameraProvider cameras = context.gameObject.AddComponent<MatchCameraProvider>();
        Serialized(cameras, "battleCamera", camera);
        GameObject grid = new GameObject("Grid");
        Camera matchCamera = new GameObject("MatchCamera").AddComponent<Camera>();
        matchCamera.gameObject.AddComponent<UnityEngine.EventSystems.Physics2DPerspectiveRaycaster>();
        matchCamera.transform.SetParent(grid.transform, false);
        matchCamera.transform.localPosition = new Vector3(2.5f, 2.5f, -10);
        Serialized(cameras, "matchCamera", matchCamera);
        grid.AddComponent<GameObjectContext>();
        grid.AddComponent<MMMGridInstaller>();
        MMMTileManager tiles = grid.AddComponent<MMMTileManager>();
        Serialized(tiles, "tiles", new List<MMMTileData> { Tile("Red"), Tile("Green"), Tile("Purple"), Tile("Blue") });
        Serialized(tiles, "mayhemTile", Tile("Mayhem"));
        Serialized(tiles, "mayhemTileChance", 0.05f);
        MMMGridManager gridManager = grid.AddComponent<MMMGridManager>();
        gridManager.spacing = 1;
        gridManager.gridCamera = matchCamera;
        gridManager.defaultGridPattern = Resources.Load<DALRARA.SwitchBlade.GameSystems.TileMatchingSystem.GridCellPattern>("Board/DefaultGridPattern");
        Serialized(gridManager, "cellDragHandler", grid.AddComponent<DALRARA.SwitchBlade.GameSystems.TileMatchingSystem.CellDragHandler>());
        Serialized(gridManager.CellDragHandler, "cellLayerMask", (LayerMask)(1 << LayerMask.NameToLayer("Cell")));
        context.Installers.Add(UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/UI/DialogBox")).GetComponent<DALRARA.SwitchBlade.Dialog.DialogQueueInstaller>());

        Serialized(installer, "combatDirectorPrefab", Resources.Load<GameObject>("Prefabs/CombatSystem/CombatDirector"));
        Serialized(installer, "combatCameraFocusSystemPrefab", Resources.Load<GameObject>("Prefabs/CombatSystem/CombatCameraFocusSystem"));
        Serialized(installer, "gridManager", gridManager);
        Serialized(installer, "tileManager", tiles);
        MatchGameUI matchGame = new GameObject("MatchGameUI").AddComponent<MatchGameUI>();
        Placeholders.Fill(matchGame);
        Serialized(installer, "matchGame", matchGame);
        Serialized(installer, "playerTurnControllerSettings", new CharacterTurnControllerSettings());
        Serialized(installer, "CombatCamera", camera);
        Serialized(installer, "matchCameraProvider", cameras);
        CombatColourIconMapper icons = context.gameObject.AddComponent<CombatColourIconMapper>();
        Placeholders.Fill(icons);
        Serialized(installer, "combatColourIconMapper", icons);
    }

    private static MMMTileData Tile(string colour)
    {
        return Resources.Load<MMMTileData>("Tiles/Data/" + colour + "Tile");
    }

    private static void BuildDebugLaunch(Scene scene)
    {
        SceneBindings bindings = new GameObject("SceneContext").AddComponent<SceneBindings>();
        bindings.gameObject.AddComponent<SceneContext>();
        GameObject menu = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/DebugMode/DebugLaunchMenu"));
        foreach (Transform option in menu.transform)
        {
            bindings.Components.AddRange(Array.FindAll(option.GetComponents<MonoBehaviour>(), c => !(c is UIBehaviour)));
        }
    }

    private static SceneContext Context(string installerName)
    {
        GameObject root = new GameObject("SceneContext");
        SceneContext context = root.AddComponent<SceneContext>();
        Type installer = installerName == null ? null : typeof(SceneStart).Assembly.GetType(installerName);
        if (installer != null)
        {
            root.AddComponent(installer);
        }
        return context;
    }

    private static void Serialized(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }

    private static void ServeLiveOps()
    {
        string manifests = Path.Combine(Application.persistentDataPath, "manifest");
        Directory.CreateDirectory(manifests);
        File.Copy(Path.Combine(Application.streamingAssetsPath, "liveops.json"), Path.Combine(manifests, "mmm"), true);
        WWW.MapFolder("https://api-stg.studio.example/manifest/", manifests);
        WWW.MapFolder("https://mmm-cdn-stg.studio.example/", Path.Combine(Application.streamingAssetsPath, "LiveOpsCDN"));
    }

    public static RuntimeAnimatorController SequencePanelAnimations()
    {
        return Resources.Load<RuntimeAnimatorController>("Animators/SequencePanel");
    }
}

public class SceneBindings : MonoInstaller
{
    public List<Component> Components = new List<Component>();

    public override void InstallBindings()
    {
        foreach (Component component in Components)
        {
            Container.Bind(component.GetType()).FromInstance(component);
        }
    }
}
