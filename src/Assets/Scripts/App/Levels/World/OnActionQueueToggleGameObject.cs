using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.CameraTools;
using DALRARA.SwitchBlade.EasingTools;
using DALRARA.SwitchBlade.Util.Promise;
using UnityEngine;
using Zenject;

/// <summary>
/// Sets a GameObject active or inactive, either at once or as a step in an action queue.
/// </summary>
public class OnActionQueueToggleGameObject 
	: MonoBehaviour,
	IQueueableActionResponder
{
	[SerializeField] private int priority;
	[SerializeField] private GameObject gameObjectToToggle;
	[SerializeField] private bool active;

	public void DispatchEvent(
		NodeDispatchTrigger trigger,
		IPriorityActionQueue actionQueue,
		ISwitchBladeWrapper provider = null)
	{
		// An initial state, or having no queue, applies the toggle immediately without waiting on
		// other actions.
		if (trigger == NodeDispatchTrigger.InitialState
			|| actionQueue == null)
		{
			// if no queue is given always do a direct toggle
			gameObjectToToggle.SetActive(active);
		}
		else
		{
			SimplePrioritizedAction action = new SimplePrioritizedAction("toggle_gameobject", priority);

			// During action start, we'll toggle the gameobject and finish
			action.OnStart += () =>
			{
				gameObjectToToggle.SetActive(active);
				// The toggle is instantaneous, so the action finishes as soon as it starts.
				action.Finish();
			};
				
			actionQueue.Enqueue(action);
		}
	}
}
