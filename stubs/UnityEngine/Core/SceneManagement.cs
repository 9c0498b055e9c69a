// Stand-in for UnityEngine.SceneManagement: a scene is what the host registered under its name, a builder of its root objects.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        private readonly SceneData data;

        internal Scene(SceneData data)
        {
            this.data = data;
        }

        internal SceneData Data
        {
            get { return data; }
        }

        public string name
        {
            get { return data == null ? null : data.name; }
        }

        public string path
        {
            get { return data == null ? null : "Assets/Scenes/" + data.name + ".unity"; }
        }

        public bool isLoaded
        {
            get { return data != null && data.isLoaded; }
        }

        public int handle
        {
            get { return data == null ? 0 : data.handle; }
        }

        public int buildIndex
        {
            get { return data == null ? -1 : SceneRegistry.IndexOf(data.name); }
        }

        public int rootCount
        {
            get { return data == null ? 0 : data.roots.Count; }
        }

        public bool IsValid()
        {
            return data != null;
        }

        public GameObject[] GetRootGameObjects()
        {
            return data == null ? new GameObject[0] : data.roots.Select(t => t.gameObject).ToArray();
        }

        public void GetRootGameObjects(List<GameObject> rootGameObjects)
        {
            rootGameObjects.Clear();
            rootGameObjects.AddRange(GetRootGameObjects());
        }

        public static bool operator ==(Scene a, Scene b)
        {
            return a.data == b.data;
        }

        public static bool operator !=(Scene a, Scene b)
        {
            return a.data != b.data;
        }

        public override bool Equals(object other)
        {
            return other is Scene && ((Scene)other).data == data;
        }

        public override int GetHashCode()
        {
            return handle;
        }
    }

    public static class SceneRegistry
    {
        private static readonly List<KeyValuePair<string, Action<Scene>>> builders = new List<KeyValuePair<string, Action<Scene>>>();

        public static void Register(string name, Action<Scene> build)
        {
            builders.RemoveAll(p => p.Key == name);
            builders.Add(new KeyValuePair<string, Action<Scene>>(name, build));
        }

        public static void Clear()
        {
            builders.Clear();
        }

        internal static int IndexOf(string name)
        {
            return builders.FindIndex(p => p.Key == name);
        }

        internal static Action<Scene> Find(string name)
        {
            string shortName = name.Split('/').Last();
            if (shortName.EndsWith(".unity"))
            {
                shortName = shortName.Substring(0, shortName.Length - ".unity".Length);
            }
            return builders.FirstOrDefault(p => p.Key == name || p.Key == shortName).Value;
        }
    }

    internal sealed class SceneLoad
    {
        public string name;
        public LoadSceneMode mode;
        public AsyncOperation operation;
        public SceneData unload;
    }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        public static int sceneCount
        {
            get { return Engine.scenes.Count; }
        }

        public static Scene GetActiveScene()
        {
            return Engine.activeScene == null ? default(Scene) : Engine.activeScene.Handle;
        }

        public static bool SetActiveScene(Scene scene)
        {
            if (scene.Data == null || !scene.Data.isLoaded)
            {
                return false;
            }
            Scene previous = GetActiveScene();
            Engine.activeScene = scene.Data;
            activeSceneChanged?.Invoke(previous, scene);
            return true;
        }

        public static Scene GetSceneAt(int index)
        {
            return Engine.scenes[index].Handle;
        }

        public static Scene GetSceneByName(string name)
        {
            SceneData data = Engine.scenes.FirstOrDefault(s => s.name == name);
            return data == null ? default(Scene) : data.Handle;
        }

        public static void LoadScene(string sceneName)
        {
            LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            LoadSceneAsync(sceneName, mode);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (SceneRegistry.Find(sceneName) == null)
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            AsyncOperation operation = new AsyncOperation();
            Engine.AddSceneLoad(new SceneLoad { name = sceneName, mode = mode, operation = operation });
            return operation;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            return UnloadSceneAsync(GetSceneByName(sceneName));
        }

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            if (scene.Data == null)
            {
                return null;
            }
            AsyncOperation operation = new AsyncOperation();
            Engine.AddSceneLoad(new SceneLoad { unload = scene.Data, operation = operation });
            return operation;
        }

        internal static void ClearEvents()
        {
            sceneLoaded = null;
            sceneUnloaded = null;
            activeSceneChanged = null;
        }

        internal static void ProcessLoads()
        {
            List<SceneLoad> loads = Engine.SceneLoads;
            while (loads.Count > 0)
            {
                SceneLoad load = loads[0];
                if (load.unload == null && !load.operation.allowSceneActivation)
                {
                    load.operation.progress = 0.9f;
                    return;
                }
                loads.RemoveAt(0);
                if (load.unload != null)
                {
                    Unload(load.unload);
                }
                else
                {
                    Load(load);
                }
                load.operation.Complete();
            }
        }

        private static void Unload(SceneData scene)
        {
            foreach (Transform root in scene.roots.ToList())
            {
                Engine.DestroyNow(root.gameObject);
            }
            scene.isLoaded = false;
            Engine.scenes.Remove(scene);
            if (Engine.activeScene == scene)
            {
                Engine.activeScene = Engine.scenes.FirstOrDefault();
            }
            sceneUnloaded?.Invoke(scene.Handle);
        }

        private static void Load(SceneLoad load)
        {
            Action<Scene> build = SceneRegistry.Find(load.name);
            if (load.mode == LoadSceneMode.Single)
            {
                foreach (SceneData old in Engine.scenes.ToList())
                {
                    Unload(old);
                }
            }
            SceneData scene = new SceneData(load.name.Split('/').Last()) { building = true };
            Engine.scenes.Add(scene);
            SceneData previousBuilding = Engine.buildingScene;
            Engine.buildingScene = scene;
            try
            {
                build(scene.Handle);
            }
            finally
            {
                Engine.buildingScene = previousBuilding;
                scene.building = false;
            }
            scene.isLoaded = true;
            if (load.mode == LoadSceneMode.Single || Engine.activeScene == null)
            {
                SetActiveScene(scene.Handle);
            }
            Engine.ActivateScene(scene.roots.Select(t => t.gameObject).ToList());
            sceneLoaded?.Invoke(scene.Handle, load.mode);
        }
    }
}
