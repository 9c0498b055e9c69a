/*
 * Notifies every injected responder in list order from InitializedThenEnabled. Initialized runs
 * that step itself only when the component is already active and enabled.
 */
using System.Collections.Generic;
using DALRARA.SwitchBlade;

public class OnEnableDispatcher : SwitchBladeInitializableBehaviour
{
    [SwitchBladeInject]
    private List<IActionResponder> responders;

    protected override void Initialized()
    {
        base.Initialized();

        if (isActiveAndEnabled)
        {
            InitializedThenEnabled();
        }
    }

    protected override void InitializedThenEnabled()
    {
        for (int i = 0; i < responders.Count; i++)
        {
            responders[i].DispatchEvent();
        }
    }
}
