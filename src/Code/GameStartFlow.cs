/*
 * Chooses and loads the first game scene once injection is complete. First, an optional debug
 * setting marks every tutorial phase as finished. If a promise was injected under the id
 * firstGameSceneOverride, the scene name it resolves with is loaded; if it fails, the normal
 * choice is used instead. SceneStart binds that promise and rejects it when no debug override is
 * requested. The normal choice is the scene of the active tutorial navigation step, or SceneMenu
 * when there is none.
 */
using System.Collections;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util.Promise;

public class GameStartFlow : SwitchBladeInitializableBehaviour
{
    [SwitchBladeInjectOptional(Id = "firstGameSceneOverride")]
    private IPromise<string> firstGameSceneOverridePromise;

    [SwitchBladeInjectOptional]
    private TutorialTracker tutorialTracker;

    [SwitchBladeInjectOptional]
    private DebugLaunchConfig debugLaunchConfig;
    
    [SwitchBladeInject]
    private AsyncLoadManager sceneLoader;
    
    [SwitchBladeInject]
    private MMMSaveManager saveManager;
    
    [SwitchBladeInject]
    private PendingMenuManager pendingMenuManager;
    
    [SwitchBladeInject]
    private ILoadingScreen loadingScreen;
    
    protected override void Initialized()
    {
        if (debugLaunchConfig != null && debugLaunchConfig.SaveProfileOption == DebugSaveProfileOption.StartAfterTutorial)
        {
            // This runs before any scene is chosen, so LoadFirstGameScene already sees the
            // tutorial phases as finished.
            ApplySkipTutorial();
        }
        
        if (firstGameSceneOverridePromise != null)
        {
            firstGameSceneOverridePromise.Done(sceneNameOverride =>
               {
                   StartCoroutine(LoadIntoScene(sceneNameOverride));
               });
            
            firstGameSceneOverridePromise.Fail(ex =>
               {
                   LoadFirstGameScene();
               });
        }
        else
        {
            LoadFirstGameScene();
        }
    }

    private void ApplySkipTutorial()
    {
        // The forced tutorial change sits between requesting the deferred-save lens and finishing
        // it.
        var saveLens = saveManager.RequestDeferredSave();
        tutorialTracker.ForceFinishAllPhases();
        saveLens.Finish();
    }

    private IEnumerator LoadIntoScene(string sceneName)
    {
        var l = loadingScreen.CreateLens();
        
        // Waits until the loading screen is actually shown, so the additive load happens behind
        // it. The lens is finished only after the load completes.
        while (!loadingScreen.IsDisplayingLoadScreen)
        {
            yield return null;
        }

        yield return sceneLoader.TryLoadSceneAdditiveAsync(sceneName, null, true);
        
        l.Finish();
    }

    private void LoadFirstGameScene()
    {
        if (tutorialTracker != null)
        {
            var navigationBeg = tutorialTracker.GetActiveBeg<TutorialBegNavigateToScene>();
            if (navigationBeg != null)
            {
                string sceneName = navigationBeg.Scene.Scene.RuntimePath;
                
                // If the tutorial also asks for a menu tab, focus is set on it before the scene
                // starts loading.
                var menuPhase = tutorialTracker.GetActiveBeg<TutorialBegNavigateToMenuTab>();
                if (menuPhase != null)
                {
                    pendingMenuManager.SetFocus(menuPhase.Tab, null);
                }
                StartCoroutine(LoadIntoScene(sceneName));
                // Returning here skips the SceneMenu fallback below.
                return;
            }
        }

        StartCoroutine(LoadIntoScene("SceneMenu"));
    }
}
