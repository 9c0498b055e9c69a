using System.Collections.Generic;
using System.Linq;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Ads;
using DALRARA.SwitchBlade.Util.Promise;
using GoogleMobileAds.Api;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zenject;

public class ToolTests : EngineTest
{
    public ToolTests()
    {
        MobileAds.Reset();
    }

    // A scene whose SceneContext runs the given installers over the objects already in it, as a scene asset's context does.
    private static DiContainer Scene(params InstallerBase[] installers)
    {
        GameObject root = new GameObject("SceneContext");
        root.SetActive(false);
        SceneContext context = root.AddComponent<SceneContext>();
        foreach (InstallerBase installer in installers)
        {
            context.AddNormalInstaller(installer);
        }
        root.SetActive(true);
        return context.Container;
    }

    // The bootstrap's ad bindings (ZenjectAdMobInstaller and the DFP placements), with ad unit ids where DFPPlacementMapper leaves them blank.
    private class AdUnits : Installer<AdUnits>, IAdmobPlacementMapper
    {
        public readonly List<string> Asked = new List<string>();
        private readonly DFPPlacementMapper placements = new DFPPlacementMapper();

        public string AdUnitIdForPlacement(string placement)
        {
            Asked.Add(placement);
            return placements.AdUnitIdForPlacement(placement) == null ? null : "unit/" + placement;
        }

        public IEnumerable<string> AllPlacements
        {
            get { return placements.AllPlacements; }
        }

        public override void InstallBindings()
        {
            Container.Bind<IAdmobPlacementMapper>().FromInstance(this);
        }
    }

    private static IAdMobService AdsScene(AdUnits units)
    {
        return Scene(new ZenjectAdMobInstaller(), units).Resolve<IAdMobService>();
    }

    private static T Tool<T>(System.Action<T> setup) where T : MonoBehaviour
    {
        GameObject go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        T tool = go.AddComponent<T>();
        setup(tool);
        go.SetActive(true);
        return tool;
    }

    [Fact]
    public void AdMobTesterFullShowsThePlacementThePlacementChooserListed()
    {
        AdUnits units = new AdUnits();
        IAdMobService service = AdsScene(units);
        Dropdown dropDown = new GameObject("Placements").AddComponent<Dropdown>();
        Toggle rewarded = new GameObject("Rewarded").AddComponent<Toggle>();
        Tool<PlacementChooser>(c => c.dropDown = dropDown);
        AdMobTesterFull tester = Tool<AdMobTesterFull>(t => { t.Toggle = rewarded; t.DropDown = dropDown; });
        Engine.Step();
        Assert.Equal(new[] { "Battle_To_Garden", "Chest_Post_Reward" }, dropDown.options.Select(o => o.text));

        dropDown.value = 1;
        rewarded.isOn = true;
        tester.TestAdMobAd();
        Assert.Equal("coins", service.GetRewardInfo("Chest_Post_Reward").Type);

        dropDown.value = 0;
        rewarded.isOn = false;
        tester.TestAdMobAd();
        Assert.Equal(new[] { "Chest_Post_Reward", "Battle_To_Garden" }, units.Asked);
        Assert.Null(service.GetRewardInfo("Battle_To_Garden"));
    }

    [Fact]
    public void AdMobTesterLoadsItsPlacementAndMissesWithoutAFill()
    {
        IAdMobService service = AdsScene(new AdUnits());
        AdMobTester tester = Tool<AdMobTester>(t => { t.RewardedVideo = true; t.Placement = "Battle_To_Garden"; });
        tester.TestAdMobAd();
        Assert.Equal(1.0, service.GetRewardInfo("Battle_To_Garden").Amount);

        MobileAds.NoFill = true;
        tester.Placement = "Chest_Post_Reward";
        tester.TestAdMobAd();
        Assert.Null(service.GetRewardInfo("Chest_Post_Reward"));
        Assert.False(service.HasAd("Chest_Post_Reward"));
    }

    [Fact]
    public void CharacterAnimationQueueToolQueuesPunchesAndShiftsTheCharactersSpeed()
    {
        DiContainer bootstrap = BattleScene.Bootstrap();
        CombatSystem combat = BattleScene.QuickPlay(bootstrap).Container.Resolve<CombatSystem>();
        Engine.Step();
        CharacterController character = combat.LeftTeamFacade.CombatTeam.CurrentCharacterSystem;
        CharacterSpeedSystem speed = Context.ContainerFor(character.gameObject).Resolve<CharacterSpeedSystem>();
        List<IQueueSegment> queued = new List<IQueueSegment>();
        character.QueueSystem.OnQueueSegmentAdded += queued.Add;
        Text output = new GameObject("Speed").AddComponent<Text>();
        TestCharacterAnimationQueueSystem tool = Tool<TestCharacterAnimationQueueSystem>(t =>
        {
            t.characterSystem = character;
            t.speedOutput = output;
            t.PunchLogics.Add(new GameObject("Jab"));
            t.SpecialLogics.Add(new GameObject("Uppercut"));
        });
        Engine.Step();
        Assert.Equal("Speed: 1", output.text);

        tool.Punch();
        tool.Special();
        Assert.Equal(new[] { "Jab", "Uppercut" }, queued.Select(q => q.SegmentName));
        Assert.Equal(new[] { 0, 1 }, queued.Select(q => q.Priority));
        tool.SpeedUp();
        tool.SpeedUp();
        tool.SpeedDown();
        Assert.Equal(1.2f, speed.ActionSpeed.Current, 3);
        Assert.StartsWith("Speed: 0.2", output.text);
    }

    private static GameObject Responding<T>(List<string> log, string name) where T : MonoBehaviour
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        go.AddComponent<T>();
        go.AddComponent<OnActionDispatchEvent>().ToDispatch.AddListener(() => log.Add(name));
        return go;
    }

    [Fact]
    public void UiDispatchersReachTheirSiblingResponders()
    {
        List<string> log = new List<string>();
        GameObject started = Responding<OnStartDispatcher>(log, "start");
        GameObject enabled = Responding<OnEnableDispatcher>(log, "enable");
        GameObject begin = Responding<OnDragBeginDispatcher>(log, "begin");
        GameObject end = Responding<OnDragEndDispatcher>(log, "end");
        GameObject relay = Responding<BaseDispatcher>(log, "relay");
        DragDispatcher drag = new GameObject("Drag").AddComponent<DragDispatcher>();
        drag.OnDragBegin = relay.GetComponent<BaseDispatcher>();
        ScrollRectReporter scroll = new GameObject("Scroll").AddComponent<ScrollRectReporter>();
        Set(scroll, "onDragBegin", relay.GetComponent<BaseDispatcher>());
        Set(scroll, "onDragEnd", relay.GetComponent<BaseDispatcher>());
        Scene(new ActionResponderSystemBaseInstaller());
        foreach (GameObject go in new[] { started, enabled, begin, end, relay })
        {
            go.SetActive(true);
        }
        Engine.Step();
        Assert.Equal(new[] { "start", "enable" }, log);

        enabled.SetActive(false);
        enabled.SetActive(true);
        begin.GetComponent<OnDragBeginDispatcher>().OnBeginDrag(null);
        end.GetComponent<OnDragEndDispatcher>().OnEndDrag(null);
        drag.OnBeginDrag(null);
        drag.OnEndDrag(null);
        scroll.OnBeginDrag(null);
        Assert.True(scroll.CurrentlyDragging.Current);
        scroll.OnEndDrag(null);
        Assert.False(scroll.CurrentlyDragging.Current);
        Assert.Equal(new[] { "start", "enable", "enable", "begin", "end", "relay", "relay", "relay" }, log);
    }

    [Fact]
    public void PresentationRespondersActOnTheirTargetsWhenDispatched()
    {
        GameObject shown = new GameObject("Shown");
        shown.SetActive(false);
        GameObject hidden = new GameObject("Hidden");
        GameObject doomed = new GameObject("Doomed");
        Image image = new GameObject("Image").AddComponent<Image>();
        image.enabled = false;
        Animator animator = new GameObject("Animated").AddComponent<Animator>();
        Rigidbody2D body = new GameObject("Body").AddComponent<Rigidbody2D>();
        TextMeshProUGUI label = new GameObject("Label").AddComponent<TextMeshProUGUI>();
        Material glow = new Material((Shader)null);
        GameObject spark = new GameObject("Spark");

        GameObject actions = new GameObject("Actions");
        actions.SetActive(false);
        actions.transform.position = new Vector3(3f, 4f, 0f);
        BaseDispatcher dispatcher = actions.AddComponent<BaseDispatcher>();
        actions.AddComponent<OnActionActivateGameObject>().Object = shown;
        actions.AddComponent<OnActionDisableGameObject>().Object = hidden;
        actions.AddComponent<OnActionDestroyGameObject>().Object = doomed;
        OnActionEnableComponent enable = actions.AddComponent<OnActionEnableComponent>();
        enable.Component = image;
        enable.RevertOnExit = true;
        OnActionPlayMechanimState play = actions.AddComponent<OnActionPlayMechanimState>();
        play.anim = animator;
        play.stateName = "Attack";
        play.timeInState = 0.5f;
        OnActionSetAnimatorSpeed speed = actions.AddComponent<OnActionSetAnimatorSpeed>();
        speed.anim = animator;
        speed.minSpeed = 1.5f;
        speed.maxSpeed = 2f;
        OnActionSetImageColour colour = actions.AddComponent<OnActionSetImageColour>();
        colour.Image = image;
        colour.Color = Color.red;
        OnActionSetMaterialTextMeshPro material = actions.AddComponent<OnActionSetMaterialTextMeshPro>();
        material.TextMesh = label;
        material.Material = glow;
        OnActionAddImpulse2D impulse = actions.AddComponent<OnActionAddImpulse2D>();
        impulse.body2D = body;
        impulse.minForce = impulse.maxForce = new Vector2(2f, 1f);
        OnActionAddTorque2D torque = actions.AddComponent<OnActionAddTorque2D>();
        torque.body2D = body;
        torque.minForce = torque.maxForce = 30f;
        Set(actions.AddComponent<OnActionSpawnGameObject>(), "gameObjectToSpawn", spark);
        Scene(new ActionResponderSystemBaseInstaller());
        actions.SetActive(true);
        Engine.Step();

        Deferred exit = new Deferred();
        dispatcher.Dispatch(new BasicActionResponse<IPromise>(exit));
        Engine.Step();
        Assert.True(shown.activeSelf);
        Assert.False(hidden.activeSelf);
        Assert.True(doomed == null);
        Assert.True(image.enabled);
        Assert.Equal(Color.red, image.color);
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Attack"));
        Assert.InRange(animator.speed, 1.5f, 2f);
        Assert.Same(glow, label.fontSharedMaterial);
        Assert.Equal(new Vector2(2f, 1f), body.velocity);
        Assert.Equal(30f, body.angularVelocity);
        GameObject clone = System.Array.Find(Object.FindObjectsOfType<Transform>(), t => t.name.StartsWith("Spark") && t.gameObject != spark).gameObject;
        Assert.Equal(new Vector3(3f, 4f, 0f), clone.transform.position);
        exit.Resolve();
        Assert.False(image.enabled);
    }

    [Fact]
    public void RandomActivationAvoidsThePreviousPick()
    {
        GameObject a = new GameObject("A");
        GameObject b = new GameObject("B");
        a.SetActive(false);
        b.SetActive(false);
        GameObject actions = new GameObject("Actions");
        actions.SetActive(false);
        BaseDispatcher dispatcher = actions.AddComponent<BaseDispatcher>();
        OnActionActivateRandomGameObject random = actions.AddComponent<OnActionActivateRandomGameObject>();
        random.Objects = new List<GameObject> { a, b };
        random.preventPrevious = true;
        Scene(new ActionResponderSystemBaseInstaller());
        actions.SetActive(true);
        dispatcher.Dispatch();
        dispatcher.Dispatch();
        Assert.True(a.activeSelf && b.activeSelf);
    }

    [Fact]
    public void DebugVersionTextShowsTheBuildVersionAndItsCode()
    {
        DiContainer container = new DiContainer();
        DALRARA.SwitchBlade.WarpPipe.WarpPipeZenjectInstaller.Install(container);
        Transform hud = new GameObject("DebugVersionTextContainer").transform;
        GameObject text = container.InstantiatePrefabResource(VersionTextDisplay.PrefabPath, hud);
        Engine.Step();
        string version = container.Resolve<DALRARA.SwitchBlade.MarketplaceVersioning.IRuntimeBuildVersion>().BuildVersionString;
        Assert.Equal(version + " (" + DALRARA.SwitchBlade.MarketplaceVersioning.BuildVersionProvider.CachedVersion + ")", text.GetComponent<TextMeshProUGUI>().text);
    }

    [Fact]
    public void ScreenSizersTakeTheirCanvasSize()
    {
        RectTransform canvas = new GameObject("Canvas").AddComponent<RectTransform>();
        canvas.gameObject.AddComponent<Canvas>();
        canvas.sizeDelta = new Vector2(800f, 450f);
        GameObject panel = new GameObject("Panel");
        panel.SetActive(false);
        RectTransform panelRect = panel.AddComponent<RectTransform>();
        panelRect.SetParent(canvas, false);
        Transform root = new GameObject("Root").transform;
        root.SetParent(panelRect, false);
        root.localPosition = new Vector3(5f, 5f, 0f);
        root.localScale = Vector3.zero;
        panel.AddComponent<ForceScreenSize>().root = root;
        LayoutElement layout = panel.AddComponent<LayoutElement>();
        panel.AddComponent<FullScreenPreferredSize>().canvas = canvas.GetComponent<Canvas>();
        panel.SetActive(true);
        Engine.Step();
        Assert.Equal(new Vector2(800f, 450f), panelRect.sizeDelta);
        Assert.Equal(Vector3.zero, root.localPosition);
        Assert.Equal(Vector3.one, root.localScale);
        Assert.Equal(800f, layout.preferredWidth);
        Assert.Equal(450f, layout.preferredHeight);
    }
}
