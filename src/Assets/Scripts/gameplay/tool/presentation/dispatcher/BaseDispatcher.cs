/*
 * Base for dispatchers: Dispatch raises OnDispatch, then calls DispatchEvent on each injected
 * responder in list order, passing the same wrapper to all.
 */
using System.Collections.Generic;
using DALRARA.SwitchBlade;
using UnityEngine;

public class BaseDispatcher : SwitchBladeInitializableBehaviour {

    [SwitchBladeInject]
    List<IActionResponder> responders;

    public event System.Action OnDispatch;

    public void Dispatch(ISwitchBladeWrapper wrapper = null) {
        // Initialize runs before the responders list is read.
        this.Initialize();

        if (this.OnDispatch != null) {
            this.OnDispatch();
        }

        for (int i = 0; i < this.responders.Count; i++) {
            this.responders[i].DispatchEvent(wrapper);
        }
    }

    public void Dispatch() {
        this.Dispatch(null);
    }
}
