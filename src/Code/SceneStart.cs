/*
 * Boot coroutine that runs in Start behind the loading panel. It resolves the OBB and runs the
 * SceneContext container, then loads helper scenes additively one after another. SceneLiveOps and
 * SceneDDNASegments each report back through a Deferred bound into their installer. The coroutine
 * polls that Deferred every frame until it settles, then unloads the scene. Their results, or
 * defaults, are bound into SceneBootstrap. Last, the firstGameSceneOverride promise is settled,
 * either from SceneDebugConfiguration or by rejecting it.
 */
#pragma warning disable 649
using System;
using System.Collections;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.AssetBundles;
using DALRARA.SwitchBlade.OBBDownloader;
using DALRARA.SwitchBlade.Util.Promise;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;
using System.Linq;
using Stores;

public class SceneStart : MonoBehaviour
{
    [SwitchBladeInjectOptional]
    private DebugLaunchConfig debugConfig;
    
    [SwitchBladeInject]
    private AsyncLoadManager sceneLoader;

    public LoadingPanel loadingPanel;
    
    public SceneContext sceneContext;

    private IEnumerator Start()
    {
        // This lens keeps the loading panel up through the whole boot sequence. It is finished
        // only in one of the two final branches.
        var loadLens = loadingPanel.CreateLens(true);

        // Nothing starts until the panel is really displayed.
        while (!loadingPanel.IsDisplayingLoadScreen)
        {
            yield return null;
        }
        
        bool resolveObb = false;
        resolveObb = true;
        
        if (resolveObb)
        {
            // The OBB service is added to this same object. EstablishOBB returns a promise that is
            // polled every frame.
            var obbService = gameObject.AddComponent<GooglePlayOBBDownloadService>();
            obbService.Init(new MMMGooglePlayApiKeySource());
            
            Snitch.Log("Commencing OBB resolution process...");
            var obbP = obbService.EstablishOBB();
            while (obbP.IsPending())
            {
                yield return null;
            }

            // A rejection ends the coroutine here. The container never runs and none of the later
            // scenes load.
            if (obbP.IsRejected())
            {
                Snitch.LogError("OBB resolution process failed: " + obbP.Error.Message);
                yield break;
            }
        
            Snitch.Log("OBB resolution process complete");
        }
        else
        {
            Snitch.Log("Skipping OBB resolution process");
        }
        
        // Setup the container after the OBB service is finished.
        // Assets downloaded by the OBB service need to be acquired before binding our scriptable objects in the Container.
        sceneContext.Run();
        
        Snitch.Log("Commencing live ops resolution process...");
        // The Deferred is handed only to MMMLiveOpsInstaller, which is where the result for this
        // loop comes from.
        var liveOpsDeferred = new Deferred<LiveOpsDownloadResult>();

        yield return sceneLoader.TryLoadSceneAdditiveAsync("SceneLiveOps", cont =>
        {
            cont.Bind<Deferred<LiveOpsDownloadResult>>().FromInstance(liveOpsDeferred)
                .WhenInjectedInto<MMMLiveOpsInstaller>();
        }, false);
        
        while (liveOpsDeferred.IsPending())
        {
            yield return null;
        }

        // A live ops failure is logged but does not stop the boot. Every later step checks
        // IsResolved before using the result.
        if (liveOpsDeferred.IsResolved())
        {
            Snitch.Log("Live ops resolution process complete");
        }
        else
        {
            Snitch.Log("Live ops resolution process failed with exception: " + liveOpsDeferred.Error.Message);
        }
        
        yield return SceneManager.UnloadSceneAsync("SceneLiveOps");

        // This default payload is what SceneBootstrap receives when live ops or the DDNA step
        // fails.
        var ddnaPayload = new DDNAUserInformationPayload(false, null);

        if (liveOpsDeferred.IsResolved())
        {
            Snitch.Log("Commencing DDNA info resolution process...");

            var tagsDeferred = new Deferred<DDNAUserInformationPayload>();

            // The DDNA step runs only after live ops succeed, because it needs the live ops
            // payload collection.
            yield return sceneLoader.TryLoadSceneAdditiveAsync("SceneDDNASegments", cont =>
            {
                cont.Bind<LiveOpsPayloadCollection>().FromInstance(liveOpsDeferred.Result.PayloadCollection);
                cont.Bind<Deferred<DDNAUserInformationPayload>>().FromInstance(tagsDeferred)
                   .WhenInjectedInto<MMMDDNASegmentsInstaller>();
            }, false);
        
            while (tagsDeferred.IsPending())
            {
                yield return null;
            }

            if (tagsDeferred.IsResolved())
            {
                ddnaPayload = tagsDeferred.Result;
                
                // The Count check is needed because Aggregate without a seed throws on an empty
                // sequence. For example, tags "a" and "b" log as "[a, b]".
                if (tagsDeferred.Result.Tags.Count() > 0)
                {
                    Snitch.Log("DDNA info resolution process complete. Applying tags: ["
                              + tagsDeferred.Result.Tags.Aggregate((a, b) => a + ", " + b) + "]");   
                }
                else
                {
                    Snitch.Log("DDNA info resolution process complete. No tags applied");
                }
            }
            else
            {
                Snitch.Log("DDNA info resolution process failed with exception: " + tagsDeferred.Error.Message);
            }        
            
            yield return SceneManager.UnloadSceneAsync("SceneDDNASegments");
        }

        // This runs before SceneBootstrap loads, so that scene finds the ES2 default folder
        // already deleted.
        if (debugConfig != null && debugConfig.SaveProfileOption == DebugSaveProfileOption.StartFromBeginning)
        {
            ES2.DeleteDefaultFolder();
        }

        // Consumers see only the IPromise view of this Deferred. It stays pending until the final
        // branch below, so they must subscribe with Done or Fail rather than read a value at
        // injection.
        var firstGameSceneOverrideDeferred = new Deferred<string>();
        yield return sceneLoader.TryLoadSceneAdditiveAsync("SceneBootstrap", cont =>
        {
            // The live ops bindings are added only when live ops resolved. GeographicLocation and
            // the minimum version result are also skipped when they are null.
            if (liveOpsDeferred.IsResolved())
            {
                cont.Bind<LiveOpsPayloadCollection>().FromInstance(liveOpsDeferred.Result.PayloadCollection);

                if (liveOpsDeferred.Result.GeographicLocation != null)
                {
                    cont.Bind<GeographicLocation>().FromInstance(liveOpsDeferred.Result.GeographicLocation);   
                }

                if (liveOpsDeferred.Result.MeetsMinimumVersion != null)
                {
                    cont.Bind<LiveOpsMinimumVersionResult>().FromInstance(liveOpsDeferred.Result.MeetsMinimumVersion);
                }
            }
            
            cont.Bind<DDNAUserInformationPayload>().FromInstance(ddnaPayload);
            
            cont.Bind<IPromise<string>>().WithId("firstGameSceneOverride").FromInstance(firstGameSceneOverrideDeferred);
        }, false);

        if (debugConfig != null && debugConfig.RequestedMoreOptions)
        {
            var debugConfigDeferred = new Deferred<string>();
            // The debug scene gets its own Deferred under the same id. Its outcome is forwarded
            // only after that scene has been unloaded.
            yield return sceneLoader.TryLoadSceneAdditiveAsync("SceneDebugConfiguration", cont =>
            {
                cont.Bind<Deferred<string>>().WithId("firstGameSceneOverride").FromInstance(debugConfigDeferred);
            }, false);
            
            // The panel lens is finished before waiting, because the wait lasts until the debug
            // scene settles its Deferred.
            loadLens.Finish();

            while (debugConfigDeferred.IsPending())
            {
                yield return null;
            }
            
            yield return SceneManager.UnloadSceneAsync("SceneDebugConfiguration");
            firstGameSceneOverrideDeferred.ResolveOrRejectWith(debugConfigDeferred);
        }
        else
        {
            loadLens.Finish();
            // Rejecting makes the listener's Fail path run. In GameStartFlow that falls back to
            // LoadFirstGameScene.
            firstGameSceneOverrideDeferred.Reject(new Exception("No first game scene override source"));
        }
    }
}
