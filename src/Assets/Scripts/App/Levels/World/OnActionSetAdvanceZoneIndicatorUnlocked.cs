using DALRARA.SwitchBlade;
using UnityEngine;

/// <summary>
/// Implements an action to unlock an zone indicator
/// </summary>
public class OnActionSetAdvanceZoneIndicatorUnlocked : SwitchBladeInitializableBehaviour, IQueueableActionResponder
{
    [SerializeField] private int priority;
    [SerializeField] private MMMWorldMapAdvanceZoneIndicator zoneIndicator;
    
    /// <summary>
    /// Unlike the toggle responder, this always queues and ignores the trigger, so actionQueue must
    /// not be null.
    /// </summary>
    public void DispatchEvent(NodeDispatchTrigger trigger, IPriorityActionQueue actionQueue, ISwitchBladeWrapper provider = null)
    {
        SimplePrioritizedAction action = new SimplePrioritizedAction("unlock_next_zone_indicator", priority);

        // During action start, we'll unlock the indicator and finish
        action.OnStart += () =>
        {
            zoneIndicator.SetLocked(false);
			// Unlocking is instantaneous, so the action finishes right away.
			action.Finish();
        };
            
        actionQueue.Enqueue(action);
    }
}
