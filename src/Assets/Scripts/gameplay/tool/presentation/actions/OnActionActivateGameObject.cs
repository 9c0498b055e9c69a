/*
 * When dispatched, initializes the target's children and then activates it; a null target is
 * ignored.
 */
using DALRARA.SwitchBlade;
using UnityEngine;

public class OnActionActivateGameObject : MonoBehaviour, IActionResponder {

    public GameObject Object;

    public void DispatchEvent(ISwitchBladeWrapper provider = null) {
        if(Object != null) {
            // init first
            Object.InitializeChildren();
            Object.SetActive(true);
        }
    }
}
