using System;
using System.Threading;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util.Dispatcher;
using DALRARA.SwitchBlade.Util.Promise;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Zenject;

public class InjectionTests : EngineTest
{
    private GameObject target;
    private Probe probe;
    private BaseDispatcher dispatcher;

    private void LoadScene()
    {
        SceneRegistry.Register("Injection", scene =>
        {
            GameObject context = new GameObject("Context");
            context.AddComponent<SceneContext>();
            target = new GameObject("Target");
            target.SetActive(false);
            context.AddComponent<ResponderInstaller>();
            dispatcher = new GameObject("Dispatcher").AddComponent<BaseDispatcher>();
            dispatcher.transform.SetParent(context.transform);
            EnableComponentOnAction responder = dispatcher.gameObject.AddComponent<EnableComponentOnAction>();
            responder.Object = target;
            responder.RevertOnExit = true;
            probe = new GameObject("Probe").AddComponent<Probe>();
        });
        SceneManager.LoadSceneAsync("Injection", LoadSceneMode.Single);
        Engine.Run(2);
    }

    [Fact]
    public void SceneContextInjectsThenInitializesOnceAndReportsEachLaterEnable()
    {
        LoadScene();
        Assert.NotNull(probe.Dispatcher);
        Assert.Null(probe.Missing);
        Assert.Equal(1, probe.InitializedCount);
        Assert.Equal(0, probe.EnabledCount);
        probe.enabled = false;
        probe.enabled = true;
        probe.Initialize();
        Assert.Equal(1, probe.InitializedCount);
        Assert.Equal(1, probe.EnabledCount);
    }

    [Fact]
    public void DispatcherRespondsThroughTheActionResponse()
    {
        LoadScene();
        Deferred exit = new Deferred();
        dispatcher.Dispatch(new BasicActionResponse<IPromise>(exit));
        Assert.True(target.activeSelf);
        exit.Resolve();
        Assert.False(target.activeSelf);

        BasicActionResponse<int, string> response = new BasicActionResponse<int, string>(1, "a");
        string text;
        float missing;
        Assert.True(response.TryResolve(out text));
        Assert.Equal("a", text);
        Assert.False(response.TryResolve(out missing));
        Assert.Throws<Exception>(() => response.TryResolve(out missing, false));
        Assert.Throws<Exception>(() => new EmptyActionResponse().TryResolve(out missing, false));
    }

    [Fact]
    public void DispatcherRunsWorkFromAnotherThreadOnTheNextUpdate()
    {
        LoadScene();
        int mainThread = Thread.CurrentThread.ManagedThreadId;
        int ranOn = -1;
        Thread worker = new Thread(() => probe.Dispatcher.Invoke(() => ranOn = Thread.CurrentThread.ManagedThreadId));
        worker.Start();
        worker.Join();
        Assert.Equal(-1, ranOn);
        Engine.Step();
        Assert.Equal(mainThread, ranOn);
    }

    private class ResponderInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            Installer<ActionResponderSystemBaseInstaller>.Install(Container);
            ZenjectDispatcherInstaller.Install(Container);
        }
    }

    private class Probe : SwitchBladeInitializableBehaviour
    {
        [SwitchBladeInject]
        public IDispatcher Dispatcher;

        [SwitchBladeInjectOptional]
        public IObservableThing Missing;

        public int InitializedCount;
        public int EnabledCount;

        protected override void Initialized()
        {
            InitializedCount++;
        }

        protected override void InitializedThenEnabled()
        {
            EnabledCount++;
        }
    }

    public interface IObservableThing
    {
    }
}
