/*
 * When dispatched, logs the ToLog text through Snitch; the default text is a placeholder.
 */
using DALRARA.SwitchBlade;
using UnityEngine;

public class OnActionDebugLog : SwitchBladeInitializableBehaviour, IActionResponder {

    public string ToLog = "[WHAT SHOULD I SAY?]";

    public void DispatchEvent(ISwitchBladeWrapper provider = null) {
        Snitch.Log(ToLog);
	}
}
