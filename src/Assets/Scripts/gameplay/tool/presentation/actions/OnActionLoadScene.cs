/*
 * When dispatched, asks the injected async load manager to load the scene named by the serialized
 * SceneToLoad string.
 */
using DALRARA.SwitchBlade;
using UnityEngine;

public class OnActionLoadScene : MonoBehaviour, IActionResponder
{
    [SerializeField]
    string SceneToLoad;
    [SwitchBladeInject]
    AsyncLoadManager loadManager;
    
    public void DispatchEvent(ISwitchBladeWrapper provider = null) {
        loadManager.TryLoadSceneAsync(this.SceneToLoad);
    }
}
