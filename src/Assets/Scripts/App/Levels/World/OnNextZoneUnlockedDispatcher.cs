/*
 * Turns each next-zone-unlocked signal into one batch of queued actions. For each signal it builds
 * a child queue whose priority comes from the priority provider and lets every injected responder
 * add its actions as a state change. It then enqueues the whole batch on the root world-map queue.
 */
using System.Collections.Generic;
using DALRARA.SwitchBlade;
using Zenject;

/// <summary>
/// This class observes the next zone unlocked signal and fires an action event based on that signal
/// </summary>
public class OnNextZoneUnlockedDispatcher : SwitchBladeInitializableBehaviour
{
	[SwitchBladeInject] private List<IQueueableActionResponder> responders;
	[SwitchBladeInject] private NextZoneUnlockedSignal signalNextZoneUnlocked;
	[SwitchBladeInject] private IWorldMapNodeActionPriorityProvider priorityProvider;
	[SwitchBladeInject] private MMMWorldMapActionQueue rootActionQueue;
    
	protected override void Initialized()
	{
		if (isActiveAndEnabled)
		{
			InitializedThenEnabled();
		}
	}

	protected override void InitializedThenEnabled()
	{
		// Paired with the removal in OnDisable, so the handler is attached once per enable.
		signalNextZoneUnlocked += OnNextZoneUnlocked;
	}
	
	void OnDisable()
	{
		signalNextZoneUnlocked -= OnNextZoneUnlocked;
	}
	
	void OnNextZoneUnlocked()
	{ 
		QueueablePriorityActionQueue queue = new QueueablePriorityActionQueue("next_zone_unlocked", priorityProvider.PopNextNodeActionPriority());
        
		foreach (var responder in responders)
		{
			responder.DispatchEvent(NodeDispatchTrigger.StateChange, queue);
		}

		rootActionQueue.Enqueue(queue);
	}
}
