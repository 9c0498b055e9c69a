using System.Collections;
using DALRARA.SwitchBlade;
using UnityEngine;

/// <summary>
/// Place on a GameObject that has an OnActionQueueBehaviour on it.
/// The event on the GameObject will play the particle system and hold the action queue for a defined time before finishing.
/// </summary>
public class OnActionQueueParticleSystemPlay : MonoBehaviour, IQueueableActionResponder
{
    [SerializeField] private int priority;
    [SerializeField] private ParticleSystem particles;
    [SerializeField] private float secondsBeforeFinish = 1.0f;

    public void DispatchEvent(NodeDispatchTrigger trigger, IPriorityActionQueue actionQueue, ISwitchBladeWrapper provider = null)
    {
        if (actionQueue != null)
        {
            var action = new SimplePrioritizedAction("particles", priority);
            action.OnStart += () =>
            {
                particles.Play();
                // The queue is held for secondsBeforeFinish after Play, not until the particles
                // end. With the default 1.0, the next action starts one second later whether or
                // not emission continues.
                StartCoroutine(WaitForSecondsThenFinishAction(action));
            };

            actionQueue.Enqueue(action);
        }
    }

    private IEnumerator WaitForSecondsThenFinishAction(SimplePrioritizedAction action)
    {
        yield return new WaitForSeconds(secondsBeforeFinish);
        action.Finish();
    }
}
