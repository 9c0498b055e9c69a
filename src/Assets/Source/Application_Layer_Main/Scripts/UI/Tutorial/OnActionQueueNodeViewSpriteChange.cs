using DALRARA.SwitchBlade;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Place on a GameObject that has an OnActionQueueBehaviour on it.
/// The event on the GameObject will swap the sprite of imageToChange to destinationSprite.
/// </summary>
public class OnActionQueueNodeViewSpriteChange : MonoBehaviour, IQueueableActionResponder
{
    [SerializeField] private int priority;
    [SerializeField] private Image imageToChange;
    [SerializeField] private Sprite destinationSprite;

    public void DispatchEvent(NodeDispatchTrigger trigger, IPriorityActionQueue actionQueue, ISwitchBladeWrapper provider = null)
    {
        // The initial state and queue-less dispatches swap at once, so a view built already in
        // this state shows the right sprite without waiting on the queue.
        if (trigger == NodeDispatchTrigger.InitialState || actionQueue == null)
        {
            imageToChange.sprite = destinationSprite;
        }
        else
        {
            var action = new SimplePrioritizedAction("sprite_swap", priority);
            action.OnStart += () =>
            {
                // The swap is instant, so the action finishes inside OnStart.
                imageToChange.sprite = destinationSprite;
                action.Finish();
            };

            actionQueue.Enqueue(action);
        }
    }
}
