/*
 * When dispatched, deactivates the target object with SetActive(false); a null target is skipped.
 */
using DALRARA.SwitchBlade;
using UnityEngine;

public class OnActionDisableGameObject : MonoBehaviour, IActionResponder {

    public GameObject Object;

    public void DispatchEvent(ISwitchBladeWrapper provider = null) {
        if(Object != null) {
            Object.SetActive(false);
        }
	}
}
