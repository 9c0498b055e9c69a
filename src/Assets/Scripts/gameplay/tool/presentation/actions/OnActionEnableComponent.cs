/*
 * When dispatched, switches a set of behaviours and GameObjects on, or off when ReversePolarity is
 * set, and can undo the switch later. With RevertOnExit, the wrapper passed in is asked for a
 * promise, and Revert, which applies the opposite state, is attached to it through Always.
 */
using System.Collections.Generic;
using DALRARA.SwitchBlade;
using UnityEngine;
using DALRARA.SwitchBlade.Util.Promise;

public class OnActionEnableComponent : MonoBehaviour, IActionResponder {

    public Behaviour Component;
    public GameObject Object;

    public bool ReversePolarity;
    public bool RevertOnExit;
    public List<Behaviour> ExtraComponents = new List<Behaviour>();
    public List<GameObject> ExtraGameObjects = new List<GameObject>();

    public void DispatchEvent(ISwitchBladeWrapper provider = null) {
        this.UpdateActiveness(!ReversePolarity);

        IPromise promise;
        // No revert is scheduled without a wrapper or when the wrapper holds no promise.
        if (this.RevertOnExit && provider != null && provider.TryResolve(out promise)) {
            promise.Always(this.Revert);
        }
    }

    void Revert() {
        this.UpdateActiveness(ReversePolarity);
    }

    /// <summary>
    /// Null entries are skipped, and a value is written only when it differs from the current one.
    /// </summary>
    void UpdateActiveness(bool activeness) {
        if(this.Component != null && this.Component.enabled != activeness) {
            this.Component.enabled = activeness;
        }

        foreach(var component in this.ExtraComponents) {
            if (component != null && component.enabled != activeness) {
                component.enabled = activeness;
            }
        }

        if(this.Object != null && Object.activeSelf != activeness) {
            this.Object.SetActive(activeness);
        }

        foreach(var obj in this.ExtraGameObjects) {
            if(obj != null && obj.activeSelf != activeness) {
                obj.SetActive(activeness);
            }
        }
    }
}
