/*
 * When dispatched, hands the configured navigable panel to the injected pending menu manager's
 * SetFocus.
 */
using DALRARA.SwitchBlade;
using UnityEngine;

public class OnActionSetPendingNavigableFocus : MonoBehaviour, IActionResponder
{
    [SerializeField]
    NavigablePanelScriptable setTo;

    [SwitchBladeInject]
    PendingMenuManager pendingNavigableManager;

    public void DispatchEvent(ISwitchBladeWrapper provider = null)
    {
        pendingNavigableManager.SetFocus(this.setTo);
    }
}
