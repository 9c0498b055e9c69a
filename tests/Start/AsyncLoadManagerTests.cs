using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Zenject;

public class AsyncLoadManagerTests : EngineTest
{
    [Fact]
    public void GameScenesReplaceEachOtherAndSeeTheLayersBindings()
    {
        Register("Start", c => c.Bind<AsyncLoadManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy());
        Register("Layer", c => c.Bind<int>().FromInstance(7));
        Register("GameA", null);
        Register("GameB", null);
        SceneManager.LoadSceneAsync("Start");
        Engine.Run(2);
        AsyncLoadManager loader = Object.FindObjectOfType<AsyncLoadManager>();

        loader.TryLoadSceneAdditiveAsync("Layer", null, false);
        Engine.Run(3);
        Assert.NotNull(loader.TryLoadSceneAsync("GameA", c => c.Bind<string>().FromInstance("extra")));
        Assert.Null(loader.TryLoadSceneAsync("GameB"));
        Engine.Run(3);
        Probe probe = Object.FindObjectOfType<Probe>();
        Assert.Equal(7, probe.Layer);
        Assert.Equal("extra", probe.Extra);
        Assert.Equal("GameA", SceneManager.GetActiveScene().name);

        loader.TryLoadSceneAsync("GameB");
        Engine.Run(4);
        Assert.Equal("GameB", SceneManager.GetActiveScene().name);
        Assert.False(SceneManager.GetSceneByName("GameA").IsValid());
        Assert.True(SceneManager.GetSceneByName("Layer").isLoaded);
        Assert.Equal(7, Object.FindObjectOfType<Probe>().Layer);
    }

    private static void Register(string name, System.Action<DiContainer> bind)
    {
        SceneRegistry.Register(name, scene =>
        {
            GameObject root = new GameObject(name);
            root.AddComponent<SceneContext>();
            root.AddComponent<BindingInstaller>().Bind = bind;
            if (bind == null)
            {
                root.AddComponent<Probe>();
            }
        });
    }

    private class BindingInstaller : MonoInstaller
    {
        public System.Action<DiContainer> Bind;

        public override void InstallBindings()
        {
            if (Bind != null)
            {
                Bind(Container);
            }
        }
    }

    private class Probe : MonoBehaviour
    {
        [Inject]
        public int Layer;

        [InjectOptional]
        public string Extra;
    }
}
