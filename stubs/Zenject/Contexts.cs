// Stand-in for Zenject's contexts: SceneContext and GameObjectContext build a container, run their installers and inject their objects.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Zenject
{
    public abstract class Context : MonoBehaviour
    {
        public List<MonoInstaller> Installers = new List<MonoInstaller>();

        public List<ScriptableObjectInstaller> ScriptableObjectInstallers = new List<ScriptableObjectInstaller>();

        private readonly List<InstallerBase> normalInstallers = new List<InstallerBase>();
        private DiContainer container;

        public DiContainer Container
        {
            get { return container; }
        }

        public void AddNormalInstaller(InstallerBase installer)
        {
            normalInstallers.Add(installer);
        }

        public static DiContainer ContainerFor(GameObject gameObject)
        {
            if (gameObject == null)
            {
                return null;
            }
            for (Transform t = gameObject.transform; t != null; t = t.parent)
            {
                GameObjectContext context = t.GetComponent<GameObjectContext>();
                if (context != null && context.Container != null)
                {
                    return context.Container;
                }
            }
            return SceneContext.ContainerForScene(gameObject.scene);
        }

        internal void SetContainer(DiContainer value)
        {
            container = value;
            value.Context = this;
        }

        internal void InstallAll(Component argsTarget, List<TypedArg> args, Type extraNormalInstaller)
        {
            foreach (InstallerBase installer in normalInstallers.ToList())
            {
                container.InjectExplicit(installer, null, null);
                installer.InstallBindings();
            }
            if (extraNormalInstaller != null)
            {
                ((InstallerBase)container.InstantiateInternal(extraNormalInstaller, args, null, null)).InstallBindings();
            }
            foreach (ScriptableObjectInstaller installer in ScriptableObjectInstallers.Where(i => i != null).ToList())
            {
                container.InjectExplicit(installer, null, null);
                installer.InstallBindings();
            }
            List<MonoInstaller> monoInstallers = Installers.Where(i => i != null).ToList();
            monoInstallers.AddRange(GetComponents<MonoInstaller>().Where(i => !monoInstallers.Contains(i)));
            foreach (MonoInstaller installer in monoInstallers)
            {
                container.InjectExplicit(installer, ReferenceEquals(installer, argsTarget) ? args : null, null);
                installer.InstallBindings();
            }
        }
    }

    [DefaultExecutionOrder(-9999)]
    public class SceneContext : Context
    {
        public bool autoRun = true;

        private static readonly List<SceneContext> running = new List<SceneContext>();
        private static readonly Dictionary<string, List<PendingLoad>> pendingLoads = new Dictionary<string, List<PendingLoad>>();

        public void Run()
        {
            if (Container != null)
            {
                return;
            }
            PendingLoad load = TakePendingLoad(gameObject.scene.name);
            SetContainer(new DiContainer(load != null ? load.Parent : null));
            running.RemoveAll(c => c == null);
            running.Add(this);
            Container.Bind<ZenjectSceneLoader>().AsSingle();
            if (load != null && load.ExtraBindings != null)
            {
                load.ExtraBindings(Container);
            }
            InstallAll(null, null, null);
            foreach (GameObject root in gameObject.scene.GetRootGameObjects())
            {
                Container.InjectGameObjectTree(root, null, null, null);
            }
            Container.ResolveNonLazy();
        }

        internal static DiContainer ContainerForScene(Scene scene)
        {
            SceneContext context = running.FirstOrDefault(c => c != null && c.gameObject.scene == scene);
            return context != null ? context.Container : null;
        }

        internal static void AddPendingLoad(string sceneName, DiContainer parent, Action<DiContainer> extraBindings)
        {
            string key = SceneKey(sceneName);
            List<PendingLoad> queue;
            if (!pendingLoads.TryGetValue(key, out queue))
            {
                queue = new List<PendingLoad>();
                pendingLoads[key] = queue;
            }
            queue.Add(new PendingLoad { Parent = parent, ExtraBindings = extraBindings });
        }

        internal static void ClearPendingLoads()
        {
            pendingLoads.Clear();
            running.Clear();
        }

        internal static void DropPendingLoad(string sceneName)
        {
            List<PendingLoad> queue;
            if (pendingLoads.TryGetValue(SceneKey(sceneName), out queue) && queue.Count > 0)
            {
                queue.RemoveAt(queue.Count - 1);
            }
        }

        private static PendingLoad TakePendingLoad(string sceneName)
        {
            List<PendingLoad> queue;
            if (sceneName == null || !pendingLoads.TryGetValue(SceneKey(sceneName), out queue) || queue.Count == 0)
            {
                return null;
            }
            PendingLoad load = queue[0];
            queue.RemoveAt(0);
            return load;
        }

        private static string SceneKey(string sceneName)
        {
            return sceneName.Split('/').Last();
        }

        private void Awake()
        {
            if (autoRun)
            {
                Run();
            }
        }

        private void OnDestroy()
        {
            running.Remove(this);
        }

        private sealed class PendingLoad
        {
            public DiContainer Parent;
            public Action<DiContainer> ExtraBindings;
        }
    }

    public class GameObjectContext : Context
    {
        public void Construct(DiContainer parentContainer)
        {
            ConstructInternal(parentContainer, null, null, null);
        }

        internal void ConstructInternal(DiContainer parentContainer, Component argsTarget, List<TypedArg> args, Type extraNormalInstaller)
        {
            if (Container != null)
            {
                return;
            }
            SetContainer(parentContainer.CreateSubContainer());
            InstallAll(argsTarget, args, extraNormalInstaller);
            foreach (MonoBehaviour behaviour in GetComponents<MonoBehaviour>())
            {
                if (!(behaviour is Context))
                {
                    Container.InjectOnce(behaviour, ReferenceEquals(behaviour, argsTarget) ? args : null, null);
                }
            }
            foreach (Transform child in transform.Cast<Transform>().ToList())
            {
                Container.InjectGameObjectTree(child.gameObject, argsTarget, args, null);
            }
            Container.ResolveNonLazy();
        }
    }

    public enum LoadSceneRelationship
    {
        None,
        Child,
        Sibling
    }

    public class ZenjectSceneLoader
    {
        private readonly DiContainer container;

        public ZenjectSceneLoader(DiContainer container)
        {
            this.container = container;
        }

        public void LoadScene(string sceneName, LoadSceneMode loadMode = LoadSceneMode.Single, Action<DiContainer> extraBindings = null, LoadSceneRelationship containerMode = LoadSceneRelationship.None)
        {
            LoadSceneAsync(sceneName, loadMode, extraBindings, containerMode);
        }

        public AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode loadMode = LoadSceneMode.Single, Action<DiContainer> extraBindings = null, LoadSceneRelationship containerMode = LoadSceneRelationship.None)
        {
            DiContainer parent = null;
            if (containerMode == LoadSceneRelationship.Child)
            {
                parent = container;
            }
            else if (containerMode == LoadSceneRelationship.Sibling)
            {
                parent = container.ParentContainer;
            }
            SceneContext.AddPendingLoad(sceneName, parent, extraBindings);
            AsyncOperation operation = SceneManager.LoadSceneAsync(sceneName, loadMode);
            if (operation == null)
            {
                SceneContext.DropPendingLoad(sceneName);
            }
            return operation;
        }
    }
}
