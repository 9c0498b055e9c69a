// Stand-in for the Unity player loop: the world of scenes and objects, component lifecycle, coroutines and the frame loop that the host and the tests drive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal sealed class SceneData
    {
        private static int nextHandle = 1;

        public readonly int handle = nextHandle++;
        public readonly string name;
        public readonly List<Transform> roots = new List<Transform>();
        public bool isLoaded;
        public bool building;

        public SceneData(string name)
        {
            this.name = name;
        }

        public Scene Handle
        {
            get { return new Scene(this); }
        }
    }

    public static class Engine
    {
        public const float DeltaTime = 1f / 30f;

        private static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        private static readonly List<SceneManagement.SceneLoad> sceneLoads = new List<SceneManagement.SceneLoad>();

        internal static readonly List<SceneData> scenes = new List<SceneData>();
        internal static SceneData activeScene;
        internal static SceneData buildingScene;
        private static SceneData dontDestroyScene;

        public static event Action FrameStarted;

        internal static SceneData DontDestroyScene
        {
            get
            {
                if (dontDestroyScene == null)
                {
                    dontDestroyScene = new SceneData("DontDestroyOnLoad") { isLoaded = true };
                }
                return dontDestroyScene;
            }
        }

        public static void Reset(string persistentDataPath)
        {
            foreach (SceneData scene in AllScenes().ToList())
            {
                foreach (Transform root in scene.roots.ToList())
                {
                    DestroyNow(root.gameObject);
                }
            }
            scenes.Clear();
            behaviours.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            sceneLoads.Clear();
            activeScene = null;
            buildingScene = null;
            dontDestroyScene = null;
            FrameStarted = null;
            Time.Reset();
            PlayerPrefs.Forget();
            Input.ResetInput();
            Screen.Reset();
            Resources.ClearCache();
            SceneManager.ClearEvents();
            Zenject.SceneContext.ClearPendingLoads();
            Application.persistentDataPath = persistentDataPath;
            Application.platform = RuntimePlatform.LinuxPlayer;
        }

        public static void Step()
        {
            Time.Advance(DeltaTime);
            FrameStarted?.Invoke();
            SceneManager.ProcessLoads();
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (!b.started && b.isActiveAndEnabled && b.gameObject.IsLive && !b.gameObject.sceneData.building)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.started && b.isActiveAndEnabled)
                {
                    Call(b, "Update");
                }
            }
            RunCoroutines(false);
            Animator.UpdateEnabled();
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.started && b.isActiveAndEnabled)
                {
                    Call(b, "LateUpdate");
                }
            }
            RunCoroutines(true);
            ProcessDestroyQueue();
        }

        public static void Run(int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                Step();
            }
        }

        public static bool RunUntil(Func<bool> condition, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition())
                {
                    return true;
                }
                Step();
            }
            return condition();
        }

        public static bool RunFor(float seconds, Func<bool> condition = null)
        {
            return RunUntil(condition ?? (() => false), Mathf.CeilToInt(seconds / DeltaTime));
        }

        internal static IEnumerable<SceneData> AllScenes()
        {
            foreach (SceneData scene in scenes)
            {
                yield return scene;
            }
            if (dontDestroyScene != null)
            {
                yield return dontDestroyScene;
            }
        }

        internal static IEnumerable<GameObject> AllSceneObjects()
        {
            foreach (SceneData scene in AllScenes().ToList())
            {
                foreach (Transform root in scene.roots.ToList())
                {
                    foreach (GameObject go in Descendants(root.gameObject))
                    {
                        yield return go;
                    }
                }
            }
        }

        internal static SceneData SceneForNewObjects()
        {
            if (buildingScene != null)
            {
                return buildingScene;
            }
            if (activeScene == null)
            {
                activeScene = new SceneData("Default") { isLoaded = true };
                scenes.Add(activeScene);
            }
            return activeScene;
        }

        internal static List<GameObject> Descendants(GameObject go)
        {
            List<GameObject> result = new List<GameObject>();
            AddDescendants(go.transform, result);
            return result;
        }

        private static void AddDescendants(Transform t, List<GameObject> result)
        {
            result.Add(t.gameObject);
            foreach (Transform child in t.children.ToArray())
            {
                AddDescendants(child, result);
            }
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            MethodInfo method;
            if (methodCache.TryGetValue((type, name), out method))
            {
                return method;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
            {
                method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (method != null)
                {
                    break;
                }
            }
            methodCache[(type, name)] = method;
            return method;
        }

        internal static void Call(object target, string methodName)
        {
            MethodInfo method = FindMethod(target.GetType(), methodName);
            if (method == null)
            {
                return;
            }
            try
            {
                IEnumerator routine = method.Invoke(target, null) as IEnumerator;
                MonoBehaviour owner = target as MonoBehaviour;
                if (routine != null && owner != null)
                {
                    owner.StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static Component CreateComponent(Type type)
        {
            if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
            {
                throw new ArgumentException("Cannot add a component of type " + type.FullName);
            }
            return (Component)Activator.CreateInstance(type, true);
        }

        internal static void Register(MonoBehaviour behaviour)
        {
            behaviours.Add(behaviour);
        }

        internal static void ComponentAdded(Component component)
        {
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour != null)
            {
                behaviours.Add(behaviour);
            }
            GameObject go = component.gameObject;
            if (go.IsLive && !go.sceneData.building && go.activeInHierarchy)
            {
                Wake(component);
            }
        }

        private static void Wake(Component component)
        {
            if (component.destroyed)
            {
                return;
            }
            if (!component.awoken)
            {
                component.awoken = true;
                Call(component, "Awake");
            }
            Behaviour behaviour = component as Behaviour;
            if (behaviour != null && behaviour.enabled && !behaviour.onEnableCalled && behaviour.gameObject.activeInHierarchy && !component.destroyed)
            {
                behaviour.onEnableCalled = true;
                Call(behaviour, "OnEnable");
            }
        }

        private static void Sleep(Component component)
        {
            Behaviour behaviour = component as Behaviour;
            if (behaviour != null && behaviour.onEnableCalled)
            {
                behaviour.onEnableCalled = false;
                Call(behaviour, "OnDisable");
            }
        }

        internal static void ActivateHierarchy(GameObject root)
        {
            ActivateScene(new[] { root });
        }

        internal static void ActivateScene(IEnumerable<GameObject> roots)
        {
            List<Component> components = roots.SelectMany(Descendants)
                .Where(go => go.IsLive && go.activeInHierarchy)
                .SelectMany(go => go.components)
                .ToList();
            foreach (Component c in components.OrderBy(ExecutionOrder))
            {
                Wake(c);
            }
        }

        private static int ExecutionOrder(Component component)
        {
            DefaultExecutionOrder order = (DefaultExecutionOrder)Attribute.GetCustomAttribute(component.GetType(), typeof(DefaultExecutionOrder));
            return order == null ? 0 : order.order;
        }

        internal static void ActiveStateChanged(GameObject go, List<GameObject> activeBefore)
        {
            if (!go.IsLive || go.sceneData.building)
            {
                return;
            }
            foreach (GameObject child in Descendants(go))
            {
                bool was = activeBefore.Contains(child);
                bool now = child.activeInHierarchy;
                if (was && !now)
                {
                    foreach (Component c in child.components.ToArray())
                    {
                        Sleep(c);
                        MonoBehaviour mb = c as MonoBehaviour;
                        if (mb != null)
                        {
                            StopAllCoroutines(mb);
                        }
                    }
                }
                else if (!was && now)
                {
                    foreach (Component c in child.components.ToArray())
                    {
                        Wake(c);
                    }
                }
            }
        }

        internal static void EnabledChanged(Behaviour behaviour, bool wasRunning)
        {
            GameObject go = behaviour.gameObject;
            if (go == null || !go.IsLive || go.sceneData.building)
            {
                return;
            }
            if (behaviour.isActiveAndEnabled)
            {
                Wake(behaviour);
            }
            else if (wasRunning)
            {
                Sleep(behaviour);
            }
        }

        internal static IList<Transform> Siblings(Transform t)
        {
            if (t.parentTransform != null)
            {
                return t.parentTransform.children;
            }
            return t.gameObject.sceneData != null ? t.gameObject.sceneData.roots : new List<Transform> { t };
        }

        internal static void Reparent(Transform t, Transform newParent)
        {
            GameObject go = t.gameObject;
            List<GameObject> before = Descendants(go).Where(g => g.IsLive && g.activeInHierarchy).ToList();
            Detach(t);
            t.parentTransform = newParent;
            SceneData scene = newParent != null ? newParent.gameObject.sceneData : (go.sceneData ?? SceneForNewObjects());
            if (newParent != null)
            {
                newParent.children.Add(t);
            }
            else if (scene != null)
            {
                scene.roots.Add(t);
            }
            SetScene(go, scene);
            foreach (GameObject g in Descendants(go))
            {
                foreach (Component c in g.components.ToArray())
                {
                    if (c is MonoBehaviour && g.IsLive)
                    {
                        Call(c, "OnTransformParentChanged");
                    }
                }
            }
            if (go.IsLive && !go.sceneData.building)
            {
                foreach (GameObject g in Descendants(go))
                {
                    bool was = before.Contains(g);
                    bool now = g.activeInHierarchy;
                    if (was && !now)
                    {
                        foreach (Component c in g.components.ToArray())
                        {
                            Sleep(c);
                        }
                    }
                    else if (now)
                    {
                        foreach (Component c in g.components.ToArray())
                        {
                            Wake(c);
                        }
                    }
                }
            }
        }

        private static void Detach(Transform t)
        {
            if (t.parentTransform != null)
            {
                t.parentTransform.children.Remove(t);
            }
            else if (t.gameObject.sceneData != null)
            {
                t.gameObject.sceneData.roots.Remove(t);
            }
            t.parentTransform = null;
        }

        private static void SetScene(GameObject go, SceneData scene)
        {
            foreach (GameObject g in Descendants(go))
            {
                g.sceneData = scene;
            }
        }

        internal static void AttachToScene(GameObject root, SceneData scene)
        {
            SetScene(root, scene);
            if (root.transform.parentTransform == null)
            {
                scene.roots.Add(root.transform);
            }
        }

        internal static void MoveToScene(GameObject root, SceneData scene)
        {
            Detach(root.transform);
            SetScene(root, scene);
            scene.roots.Add(root.transform);
        }

        internal static void SwapToRectTransform(GameObject go)
        {
            Transform old = go.transform;
            RectTransform rect = new RectTransform();
            rect.Attach(go);
            rect.localPosition = old.localPosition;
            rect.localRotation = old.localRotation;
            rect.localScale = old.localScale;
            rect.parentTransform = old.parentTransform;
            rect.children.AddRange(old.children);
            foreach (Transform child in rect.children)
            {
                child.parentTransform = rect;
            }
            IList<Transform> siblings = Siblings(old);
            int index = siblings.IndexOf(old);
            if (index >= 0)
            {
                siblings[index] = rect;
            }
            go.components[0] = rect;
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        private static void ProcessDestroyQueue()
        {
            List<KeyValuePair<Object, float>> due = destroyQueue.Where(p => p.Value <= Time.time + 0.0001f).ToList();
            foreach (KeyValuePair<Object, float> pair in due)
            {
                destroyQueue.Remove(pair);
                DestroyNow(pair.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj))
            {
                return;
            }
            GameObject go = obj as GameObject;
            Component component = obj as Component;
            if (component is Transform)
            {
                go = component.gameObject;
                component = null;
            }
            if (go != null)
            {
                List<GameObject> all = Descendants(go);
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.components.ToArray())
                    {
                        Sleep(c);
                    }
                }
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.components.ToArray())
                    {
                        Retire(c);
                    }
                    g.destroyed = true;
                }
                Detach(go.transform);
                return;
            }
            if (component != null)
            {
                Sleep(component);
                Retire(component);
                component.gameObject.components.Remove(component);
                return;
            }
            ScriptableObject so = obj as ScriptableObject;
            if (so != null)
            {
                Call(so, "OnDisable");
                Call(so, "OnDestroy");
            }
            obj.destroyed = true;
        }

        private static void Retire(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                StopAllCoroutines(mb);
                behaviours.Remove(mb);
            }
            if (c.awoken)
            {
                Call(c, "OnDestroy");
            }
            c.destroyed = true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                return null;
            }
            Coroutine co = new Coroutine(owner, routine);
            if (owner != null && !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                co.done = true;
                return co;
            }
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine co, IEnumerator routine)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.owner == owner && (c == co || (routine != null && c.root == routine)))
                {
                    c.done = true;
                    coroutines.Remove(c);
                }
            }
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.owner == owner)
                {
                    c.done = true;
                    coroutines.Remove(c);
                }
            }
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done)
                {
                    coroutines.Remove(co);
                    continue;
                }
                if (co.owner != null && Object.IsNull(co.owner))
                {
                    co.done = true;
                    coroutines.Remove(co);
                    continue;
                }
                if (co.startedFrame == Time.frameCount && !endOfFrame)
                {
                    continue;
                }
                if (IsReady(co, endOfFrame))
                {
                    Advance(co);
                }
            }
        }

        private static bool IsReady(Coroutine co, bool endOfFrame)
        {
            object wait = co.waitingOn;
            if (wait is WaitForEndOfFrame)
            {
                return endOfFrame;
            }
            if (endOfFrame)
            {
                return false;
            }
            WaitForSeconds seconds = wait as WaitForSeconds;
            if (seconds != null)
            {
                return Time.time >= co.waitStart + seconds.seconds - 0.00001f;
            }
            AsyncOperation operation = wait as AsyncOperation;
            if (operation != null)
            {
                return operation.isDone;
            }
            Coroutine other = wait as Coroutine;
            if (other != null)
            {
                return other.done;
            }
            return true;
        }

        private static void Advance(Coroutine co)
        {
            co.startedFrame = Time.frameCount;
            while (!co.done)
            {
                if (co.stack.Count == 0)
                {
                    Finish(co);
                    return;
                }
                IEnumerator top = co.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co);
                    return;
                }
                if (co.done)
                {
                    return;
                }
                if (!more)
                {
                    co.stack.Pop();
                    continue;
                }
                object current = top.Current;
                IEnumerator nested = current as IEnumerator;
                if (nested != null)
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.waitingOn = current;
                co.waitStart = Time.time;
                Coroutine other = current as Coroutine;
                if (other != null && other.done)
                {
                    continue;
                }
                AsyncOperation operation = current as AsyncOperation;
                if (operation != null && operation.isDone)
                {
                    continue;
                }
                return;
            }
        }

        private static void Finish(Coroutine co)
        {
            co.done = true;
            coroutines.Remove(co);
        }

        internal static void AddSceneLoad(SceneManagement.SceneLoad load)
        {
            sceneLoads.Add(load);
        }

        internal static List<SceneManagement.SceneLoad> SceneLoads
        {
            get { return sceneLoads; }
        }
    }
}
