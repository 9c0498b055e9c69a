using System.Collections;
using DALRARA.SwitchBlade;
using UnityEngine;

/// <summary>
/// Place on a GameObject that has an OnActionQueueBehaviour on it.
/// The event on the GameObject will pause the action queue execution for a defined time before firing.
/// </summary>
public class OnActionQueueDelay : MonoBehaviour, IQueueableActionResponder
{
    [SerializeField] private int priority;
    [SerializeField] private float delayInSeconds = 0.5f;

    public void DispatchEvent(NodeDispatchTrigger trigger, IPriorityActionQueue actionQueue, ISwitchBladeWrapper provider = null)
    {
        // Only state changes are delayed. The initial state and dispatches without a queue add
        // nothing.
        if (trigger == NodeDispatchTrigger.StateChange && actionQueue != null)
        {
            var action = new SimplePrioritizedAction("delay", priority);
            action.OnStart += () =>
            {
                // The wait runs as a coroutine on this behaviour and holds the queue for
                // delayInSeconds, for example 0.5 seconds by default.
                StartCoroutine(WaitThenFinish(delayInSeconds, action));
            };

            actionQueue.Enqueue(action);
        }
    }

    private IEnumerator WaitThenFinish(float seconds, SimplePrioritizedAction action)
    {
        yield return new WaitForSeconds(seconds);
        action.Finish();
    }
}
