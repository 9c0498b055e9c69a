using DALRARA.SwitchBlade;
using UnityEngine;

/// <summary>
/// Place on an object that has an animator component on it.
/// </summary>
public class OnActionQueueAnimatorPlay : MonoBehaviour, IQueueableActionResponder
{
    /// <summary>
    /// Forces this action to happen with a specific priority.
    /// </summary>
    [SerializeField] private int priority;

    /// <summary>
    /// Depending on how many actions are enqueued, this action will play on the first valid animator, with the startStateAnimated
    /// and finish when the animator starts to idle in the activeState.
    /// </summary>
    [SerializeField] private Animator animator;

    /// <summary>
    /// This is the state that the animator will play from when being queued in an action queue. 
    /// </summary>
    [SerializeField] [Tooltip("This is the state that the animator will play from when being queued in an action queue.")]
    private string startStateAnimated;

    /// <summary>
    /// This is the ending state that determines when the animator is finished. This is also the state the animator will be played
    /// from when this action is supposed to be instant.
    /// </summary>
    [SerializeField] [Tooltip("This is the ending state that determines when the animator is finished. This is also the state the animator will be played from when this action is supposed to be instant.")]
    private string endState;

    private SimplePrioritizedAction action;

    public void DispatchEvent(NodeDispatchTrigger trigger, IPriorityActionQueue actionQueue, ISwitchBladeWrapper provider = null)
    {
        // Any action still pending from an earlier dispatch is finished first, so a new dispatch
        // never leaves the old action holding the queue.
        TryAbortAction();

        if (actionQueue != null)
        {
            action = new SimplePrioritizedAction("animator_play", priority);
            action.OnStart += () =>
            {
                // If the animator cannot play, the action finishes at once so the queue does not
                // stall waiting for a state it will never reach.
                if (animator != null && animator.runtimeAnimatorController != null && animator.isActiveAndEnabled)
                {
                    animator.Play(startStateAnimated);
                }
                else
                {
                    action.Finish();
                    action = null;
                }
            };

            actionQueue.Enqueue(action);
        }
        else
        {
            // Without a queue the animator jumps straight to the end state instead of animating.
            if (animator.isActiveAndEnabled)
            {
                animator.Play(endState);
            }
        }
    }

    void Update()
    {
        if (action != null && action.IsExecuting)
        {
            // Finishes only once layer 0 rests in the end state, not while it is still
            // transitioning into it.
            if (animator.GetCurrentAnimatorStateInfo(0).IsName(endState) && !animator.IsInTransition(0))
            {
                action.Finish();
                action = null;
            }
        }
    }

    private void OnDisable()
    {
        // Update stops running while disabled, so the action is released here.
        TryAbortAction();
    }

    private void TryAbortAction()
    {
        if (action != null)
        {
            action.Finish();
            action = null;
        }
    }
}
