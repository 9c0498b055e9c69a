/*
 * When dispatched, removes the target object through GameplayDestroy; a null target is skipped.
 */
using DALRARA.SwitchBlade;
using UnityEngine;

public class OnActionDestroyGameObject : MonoBehaviour, IActionResponder {

    public GameObject Object;

    public void DispatchEvent(ISwitchBladeWrapper provider = null) {
        if (this.Object != null) {
            this.Object.GameplayDestroy();
		}
	}
}
