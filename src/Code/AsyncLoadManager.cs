using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util.Lenses;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

public class AsyncLoadManager : MonoBehaviour
{
    [SwitchBladeInject]
    private DiContainer container;

    [SwitchBladeInjectOptional]
    private ILoadingScreen loadingScreen;

    private readonly List<Scene> layerScenes = new List<Scene>();
    private Scene currentGameScene;
    private bool isLoading;

    public Coroutine TryLoadSceneAsync(string sceneName, Action<DiContainer> extraBindings = null, bool showLoadingScreen = true)
    {
        if (isLoading)
        {
            return null;
        }
        isLoading = true;
        return StartCoroutine(LoadGameScene(sceneName, extraBindings, showLoadingScreen));
    }

    public Coroutine TryLoadSceneAdditiveAsync(string sceneName, Action<DiContainer> extraBindings, bool isGameScene)
    {
        if (isLoading)
        {
            return null;
        }
        isLoading = true;
        return StartCoroutine(LoadAdditive(sceneName, extraBindings, isGameScene));
    }

    private IEnumerator LoadGameScene(string sceneName, Action<DiContainer> extraBindings, bool showLoadingScreen)
    {
        ILens lens = showLoadingScreen && loadingScreen != null ? loadingScreen.CreateLens() : null;
        while (lens != null && !loadingScreen.IsDisplayingLoadScreen)
        {
            yield return null;
        }
        if (currentGameScene.isLoaded)
        {
            yield return SceneManager.UnloadSceneAsync(currentGameScene);
        }
        yield return LoadAdditive(sceneName, extraBindings, true);
        if (lens != null)
        {
            lens.Finish();
        }
    }

    private IEnumerator LoadAdditive(string sceneName, Action<DiContainer> extraBindings, bool isGameScene)
    {
        layerScenes.RemoveAll(s => !s.isLoaded);
        DiContainer parent = layerScenes.Select(ContainerOf).LastOrDefault(c => c != null) ?? container;
        AsyncOperation operation = new ZenjectSceneLoader(parent).LoadSceneAsync(sceneName, LoadSceneMode.Additive, extraBindings, LoadSceneRelationship.Child);
        if (operation == null)
        {
            isLoading = false;
            yield break;
        }
        yield return operation;
        Scene loaded = SceneManager.GetSceneAt(SceneManager.sceneCount - 1);
        if (isGameScene)
        {
            currentGameScene = loaded;
            SceneManager.SetActiveScene(loaded);
        }
        else
        {
            layerScenes.Add(loaded);
        }
        isLoading = false;
    }

    private static DiContainer ContainerOf(Scene scene)
    {
        SceneContext context = scene.GetRootGameObjects().Select(g => g.GetComponent<SceneContext>()).FirstOrDefault(c => c != null);
        return context != null ? context.Container : null;
    }
}
