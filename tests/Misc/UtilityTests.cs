using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.GameSystems.TileMatchingSystem;
using DALRARA.SwitchBlade.Util.Promise;
using DeltaDNA;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using Xunit;
using Zenject;

public class UtilityTests : EngineTest
{
    // A prefab: active itself, under an inactive holder so that only its instances run.
    private static GameObject Prefab(string name)
    {
        GameObject holder = new GameObject("Prefabs");
        holder.SetActive(false);
        GameObject prefab = new GameObject(name);
        prefab.transform.SetParent(holder.transform, false);
        return prefab;
    }

    [Fact]
    public void MenuSceneRespondersLogSpawnMixAndLoadTheirScenes()
    {
        DiContainer menu = ProgramBoot.ToMenu(DataPath);
        List<string> log = new List<string>();
        Application.logMessageReceived += (message, stack, type) => log.Add(message);

        GameObject actions = Prefab("Actions");
        actions.transform.position = new Vector3(1f, 2f, 0f);
        actions.AddComponent<BaseDispatcher>();
        actions.AddComponent<OnActionDebugLog>().ToLog = "spark spawned";
        OnActionSpawnParticle spawn = actions.AddComponent<OnActionSpawnParticle>();
        ParticleEffectScriptable profile = ScriptableObject.CreateInstance<ParticleEffectScriptable>();
        profile.Prefab = Prefab("Spark").AddComponent<ParticleEffect>();
        Set(spawn, "profile", profile);
        Set(spawn, "layerName", "UI");
        actions.AddComponent<OnActionLoadScene>();
        Set(actions.GetComponent<OnActionLoadScene>(), "SceneToLoad", "SceneMenu");
        GameObject mixing = Prefab("Mixing");
        MixerSnapshotConfig snapshot = mixing.AddComponent<MixerSnapshotConfig>();
        AudioMixer mixer = Field<AudioMixer>(menu.Resolve<AudioManager>(), "mixer");
        Set(snapshot, "snapshot", mixer.FindSnapshot("Paused"));
        Set(snapshot, "priority", 3);

        GameObject mixed = menu.InstantiatePrefab(mixing);
        Assert.Equal("Paused", mixer.activeSnapshot.name);
        mixed.SetActive(false);
        Assert.Equal("Normal", mixer.activeSnapshot.name);

        menu.InstantiatePrefab(actions).GetComponent<BaseDispatcher>().Dispatch();
        Assert.Contains("spark spawned", log);
        ParticleEffect spark = Object.FindObjectsOfType<ParticleEffect>().Single(p => p.gameObject.activeInHierarchy);
        Assert.Equal(new Vector3(1f, 2f, 0f), spark.transform.position);
        Assert.Equal(LayerMask.NameToLayer("UI"), spark.gameObject.layer);
        Assert.True(Engine.RunUntil(() => ProgramBoot.Scene("SceneMenu") != null && ProgramBoot.Scene("SceneMenu") != menu, 600));

        DiContainer reloaded = ProgramBoot.Scene("SceneMenu");
        GameObject loader = Prefab("Loader");
        loader.AddComponent<BaseDispatcher>();
        Set(loader.AddComponent<OnActionLoadRenroRiaSceneSetting>(), "SceneToLoad", reloaded.Resolve<RenroRiaSceneDatabase>().Menu);
        reloaded.InstantiatePrefab(loader).GetComponent<BaseDispatcher>().Dispatch();
        Assert.True(Engine.RunUntil(() => ProgramBoot.Scene("SceneMenu") != null && ProgramBoot.Scene("SceneMenu") != reloaded, 600));
    }

    [Fact]
    public void TutorialAnalyticsReportsEnteringAndLeavingThePhase()
    {
        DiContainer bootstrap = PlayerDataBoot.Start();
        bootstrap.Resolve<DeltaDNAService>();
        TutorialTracker tracker = bootstrap.Resolve<TutorialTracker>();
        bootstrap.Resolve<TutorialAnalytics>();
        Engine.Run(2);
        string phase = tracker.ActivePhase.Current.PhaseName;
        GameEvent entered = DDNA.Instance.RecordedEvents.Last(e => e.Name == "tutorialEvent");
        Assert.Equal("tutorialEnter", entered.Parameters["eventType"]);
        Assert.Equal(phase, entered.Parameters["tutorialPhaseName"]);

        bootstrap.Resolve<Inventory>().DeleteCrystal(bootstrap.Resolve<Inventory>().GetAllCrystals()[0].InstanceID);
        Engine.Run(2);
        GameEvent left = DDNA.Instance.RecordedEvents.Last(e => e.Name == "tutorialEvent" && (string)e.Parameters["eventType"] == "tutorialExit");
        Assert.Equal(phase, left.Parameters["tutorialPhaseName"]);
    }

    [Fact]
    public void DebugLyricSelectorShowsALyric()
    {
        DebugLyricSelector lyric = new GameObject("Lyric").AddComponent<DebugLyricSelector>();
        lyric.Text = lyric.gameObject.AddComponent<TMPro.TextMeshProUGUI>();
        lyric.Lyrics.Add("la la la");
        Engine.Step();
        Assert.Equal("la la la", lyric.Text.text);
    }

    [Fact]
    public void QueuedNodeRespondersHoldTheQueueForTheirDelayParticlesAndAnimation()
    {
        RuntimeAnimatorController controller = new RuntimeAnimatorController();
        controller.SetDefaultState(0, "Locked");
        controller.AddState("Unlocking", 0.5f, "Unlocked");
        GameObject node = new GameObject("Node");
        Animator animator = node.AddComponent<Animator>();
        animator.runtimeAnimatorController = controller;
        ParticleSystem particles = node.AddComponent<ParticleSystem>();
        OnActionQueueAnimatorPlay play = node.AddComponent<OnActionQueueAnimatorPlay>();
        Set(play, "animator", animator);
        Set(play, "startStateAnimated", "Unlocking");
        Set(play, "endState", "Unlocked");
        Set(play, "priority", 3);
        OnActionQueueParticleSystemPlay burst = node.AddComponent<OnActionQueueParticleSystemPlay>();
        Set(burst, "particles", particles);
        Set(burst, "priority", 2);
        OnActionQueueDelay delay = node.AddComponent<OnActionQueueDelay>();
        Set(delay, "priority", 1);
        Engine.Step();

        PriorityActionQueue queue = new PriorityActionQueue();
        bool finished = false;
        queue.OnFinishedExecution += () => finished = true;
        var prevent = queue.RequestPreventExecution();
        foreach (IQueueableActionResponder responder in node.GetComponents<IQueueableActionResponder>())
        {
            responder.DispatchEvent(NodeDispatchTrigger.StateChange, queue);
        }
        prevent.Finish();
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Unlocking"));
        Assert.False(particles.isPlaying);
        Engine.RunFor(0.6f);
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Unlocked"));
        Assert.True(particles.isPlaying);
        Engine.RunFor(1.1f);
        Assert.False(finished);
        Engine.RunFor(0.5f);
        Assert.True(finished);

        animator.Play("Locked");
        play.DispatchEvent(NodeDispatchTrigger.InitialState, null);
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Unlocked"));
    }

    [Fact]
    public void RectangleButtonAnimatorDispatchesEachStateOnceUntilItChanges()
    {
        List<string> log = new List<string>();
        GameObject button = new GameObject("Button");
        button.SetActive(false);
        RectangleButtonAnimator animator = button.AddComponent<RectangleButtonAnimator>();
        animator.Pressed = State(log, "pressed");
        animator.Normal = State(log, "normal");
        animator.Selected = State(log, "selected");
        button.SetActive(true);
        Engine.Step();
        animator.PressedActive();
        animator.PressedActive();
        animator.SelectedActive();
        animator.NormalActive();
        animator.NormalActive();
        animator.PressedActive();
        Assert.Equal(new[] { "pressed", "selected", "normal", "pressed" }, log);
    }

    private static BaseDispatcher State(List<string> log, string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        BaseDispatcher dispatcher = go.AddComponent<BaseDispatcher>();
        go.AddComponent<OnActionDispatchEvent>().ToDispatch.AddListener(() => log.Add(name));
        DiContainer container = new DiContainer();
        Installer<ActionResponderSystemBaseInstaller>.Install(container);
        container.Inject(dispatcher);
        go.SetActive(true);
        return dispatcher;
    }
}

public class BoardUtilityTests : BoardTest
{
    private T Dispatcher<T>(List<string> log, string name, string state = null) where T : SwitchBladeInitializableBehaviour
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        go.transform.SetParent(Context.transform, false);
        T dispatcher = go.AddComponent<T>();
        if (state != null)
        {
            Set(dispatcher, "state", System.Enum.Parse(typeof(T).GetField("state", BindingFlags.Instance | BindingFlags.NonPublic).FieldType, state));
        }
        go.AddComponent<OnActionDispatchEvent>().ToDispatch.AddListener(() => log.Add(name));
        dispatcher.Initialize();
        go.SetActive(true);
        return dispatcher;
    }

    private float Backing(int x, int y)
    {
        return CellAt(x, y).GetComponentInChildren<CellBacking>().GetComponent<SpriteRenderer>().color.a;
    }

    [Fact]
    public void BoardDispatchersAnswerTouchesMovesAndSettlingWhileTheCellBackShowsTheSelection()
    {
        GridManager.InitializeGrid(Pattern((1, 0, "Red")));
        Engine.Step();
        List<string> log = new List<string>();
        Dispatcher<OnBoardDragEndDispatcher>(log, "touched", "DRAGGING");
        Dispatcher<OnBoardSettledDispatcher>(log, "moved", "UNSETTLED");
        Text text = new GameObject("BoardDebug").AddComponent<Text>();
        text.gameObject.AddComponent<BoardDebug>().boardSettledText = text;
        Engine.RunFor(0.2f);
        Assert.Empty(log);
        Assert.Equal("Board Settled: True", text.text);
        Assert.Equal(0f, Backing(2, 1));

        var press = Pointer(2, 1);
        DragHandler.OnInitializePotentialDrag(press);
        DragHandler.OnBeginDrag(press);
        Engine.RunFor(0.2f);
        Assert.Equal(new[] { "touched" }, log);
        Assert.Equal(1f, Backing(2, 1));
        Assert.Equal(0f, Backing(0, 0));

        Dispatcher<OnBoardDragEndDispatcher>(log, "released");
        var move = Pointer(2, 0);
        move.pressPosition = press.position;
        DragHandler.OnDrag(move);
        Engine.Step();
        DragHandler.OnEndDrag(move);
        Engine.Run(3);
        Assert.Equal("Board Settled: False", text.text);
        Dispatcher<OnBoardSettledDispatcher>(log, "settled");
        Assert.True(Settle());
        Engine.Step();
        Assert.Equal(new[] { "touched", "moved", "released", "settled" }, log.OrderBy(l => System.Array.IndexOf(new[] { "touched", "moved", "released", "settled" }, l)));
        Assert.Equal("Board Settled: True", text.text);
    }

    [Fact]
    public void AdjacentMatchDispatcherFiresOnlyWithinItsMatchWindow()
    {
        GridManager.InitializeGrid(Pattern((0, 1, "Red")));
        Tile neighbour = CellAt(1, 1).CellTile;
        GameObject logic = new GameObject("Logic");
        logic.SetActive(false);
        logic.transform.SetParent(neighbour.transform, false);
        AdjacentMatchDispatcher dispatcher = logic.AddComponent<AdjacentMatchDispatcher>();
        dispatcher.MatchesRequired = 1;
        dispatcher.MatchedAllowed = 1;
        int dispatched = 0;
        dispatcher.OnDispatch += () => dispatched++;
        dispatcher.Initialize();
        logic.SetActive(true);

        neighbour.AdjacentMatch();
        Assert.Equal(0, dispatched);
        GridManager.StartCoroutine(GridManager.MatchTilesAfter(0));
        Engine.Step();
        Assert.True(Settle());
        Assert.Equal(1, dispatched);
        neighbour.AdjacentMatch();
        Assert.Equal(1, dispatched);
        dispatcher.Reinitialize();
        neighbour.AdjacentMatch();
        neighbour.AdjacentMatch();
        Assert.Equal(2, dispatched);
    }
}
