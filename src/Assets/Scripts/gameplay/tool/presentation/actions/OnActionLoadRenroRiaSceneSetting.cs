/*
 * When dispatched, asks the injected async load manager to load the scene at the runtime path held
 * by the configured RenroRiaSceneSetting.
 */
using DALRARA.SwitchBlade;
using UnityEngine;

public class OnActionLoadRenroRiaSceneSetting : MonoBehaviour, IActionResponder
{
    [SerializeField]
    RenroRiaSceneSetting SceneToLoad;
    [SwitchBladeInject]
    AsyncLoadManager loadManager;
    
    public void DispatchEvent(ISwitchBladeWrapper provider = null) {
        loadManager.TryLoadSceneAsync(this.SceneToLoad.Scene.RuntimePath);
    }
}
