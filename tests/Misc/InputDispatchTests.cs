using System.Collections.Generic;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util.AnimParameters;
using DALRARA.SwitchBlade.Util.Promise;
using UnityEngine;
using Xunit;
using Zenject;

public class InputDispatchTests : EngineTest
{
    private readonly DiContainer container = new DiContainer();
    private readonly Recorder recorder = new GameObject("Responder").AddComponent<Recorder>();

    public InputDispatchTests()
    {
        container.Bind<IActionResponder>().FromInstance(recorder);
    }

    [Fact]
    public void TouchInputDispatcherSendsEachNewTouchAsAScreenFraction()
    {
        container.InstantiateComponentOnNewGameObject<TouchInputDispatcher>();
        Screen.SetSize(1000, 500);
        Input.SetTouches(
            new Touch { fingerId = 0, position = new Vector2(250f, 400f), phase = TouchPhase.Began },
            new Touch { fingerId = 1, position = new Vector2(10f, 10f), phase = TouchPhase.Moved });
        Engine.Step();
        Input.SetTouches();
        Engine.Step();

        Vector3 position;
        Assert.Single(recorder.Received);
        Assert.True(recorder.Received[0].TryResolve(out position));
        Assert.Equal(new Vector3(0.25f, 0.8f, 0f), position);
    }

    [Fact]
    public void TimerDispatcherReachesItsRespondersWithinTheInterval()
    {
        Dispatcher(OnTimerDispatcher.RefreshTimerMode.Always);
        Engine.RunFor(0.45f);
        Assert.Empty(recorder.Received);
        Engine.RunFor(0.6f);
        Assert.NotEmpty(recorder.Received);
        Engine.RunFor(3f);
        Assert.InRange(recorder.Received.Count, 4, 9);
    }

    [Fact]
    public void TimerDispatcherOncePerEnableWaitsForTheNextEnable()
    {
        OnTimerDispatcher timer = Dispatcher(OnTimerDispatcher.RefreshTimerMode.OncePerEnable);
        Engine.RunFor(3f);
        Assert.Single(recorder.Received);
        timer.enabled = false;
        timer.enabled = true;
        Engine.RunFor(1.05f);
        Assert.Equal(2, recorder.Received.Count);
        Engine.RunFor(2f);
        Assert.Equal(2, recorder.Received.Count);
    }

    [Fact]
    public void MultiTouchFollowsTheHighestPriorityConfig()
    {
        container.Bind<RenroRiaMultiTouchService>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
        Assert.True(Input.multiTouchEnabled);
        RenroRiaMultiTouchConfig low = Config(1, false);
        Assert.False(Input.multiTouchEnabled);
        RenroRiaMultiTouchConfig high = Config(5, true);
        Assert.True(Input.multiTouchEnabled);
        Config(3, false);
        Assert.True(Input.multiTouchEnabled);
        high.gameObject.SetActive(false);
        Assert.False(Input.multiTouchEnabled);
    }

    [Fact]
    public void MecanimRespondersSetTheAnimatorWhileTheActionLasts()
    {
        RuntimeAnimatorController controller = new RuntimeAnimatorController();
        controller.SetDefaultState(0, "Idle");
        controller.AddTransition("Idle", "Open", true, "Opened");
        controller.AddTransition("Opened", "Pop", true, "Popped");
        Animator animator = new GameObject("Animated").AddComponent<Animator>();
        animator.runtimeAnimatorController = controller;
        animator.enabled = false;
        OnActionSetMecanimBool setBool = new GameObject("Bool").AddComponent<OnActionSetMecanimBool>();
        setBool.ToSet = new AnimParameterSelector { Parent = animator, Name = "Open" };
        setBool.SetTo = true;
        setBool.EnableOnSet = true;
        setBool.ReverseOnExit = true;
        OnActionSetMecanimTrigger trigger = new GameObject("Trigger").AddComponent<OnActionSetMecanimTrigger>();
        trigger.ToTrigger = new AnimParameterSelector { Parent = animator, Name = "Pop" };
        DiContainer responders = new DiContainer();
        responders.Bind<IActionResponder>().FromInstance(setBool);
        responders.Bind<IActionResponder>().FromInstance(trigger);
        BaseDispatcher dispatcher = responders.InstantiateComponentOnNewGameObject<BaseDispatcher>();

        Deferred exit = new Deferred();
        dispatcher.Dispatch(new BasicActionResponse<IPromise>(exit));
        Assert.True(animator.enabled);
        Assert.True(animator.GetBool("Open"));
        Engine.Step();
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Popped"));
        exit.Resolve();
        Assert.False(animator.GetBool("Open"));
    }

    private OnTimerDispatcher Dispatcher(OnTimerDispatcher.RefreshTimerMode mode)
    {
        GameObject go = new GameObject("Timer");
        go.SetActive(false);
        OnTimerDispatcher timer = container.InstantiateComponent<OnTimerDispatcher>(go);
        timer.refreshMode = mode;
        go.SetActive(true);
        return timer;
    }

    private RenroRiaMultiTouchConfig Config(int priority, bool active)
    {
        GameObject go = new GameObject("MultiTouchConfig");
        go.SetActive(false);
        RenroRiaMultiTouchConfig config = container.InstantiateComponent<RenroRiaMultiTouchConfig>(go);
        Set(config, "priority", priority);
        Set(config, "multiTouchActive", active);
        go.SetActive(true);
        return config;
    }

    private class Recorder : MonoBehaviour, IActionResponder
    {
        public readonly List<ISwitchBladeWrapper> Received = new List<ISwitchBladeWrapper>();

        public void DispatchEvent(ISwitchBladeWrapper provider = null)
        {
            Received.Add(provider);
        }
    }
}
