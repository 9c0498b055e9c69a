/*
 * Handles a node dispatch trigger, given the action queue and an optional provider that defaults
 * to null.
 */
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util.Lenses;

public interface IQueueableActionResponder
{
    void DispatchEvent(NodeDispatchTrigger trigger, IPriorityActionQueue actionQueue, ISwitchBladeWrapper provider=null);
}
