/*
 * Forwards a node view's events to every injected responder, but only when the node's state equals
 * the State chosen in the inspector. A reconfigure is passed on as InitialState with a null queue.
 * A state change is passed on as StateChange with the caller's action queue.
 */
using System.Collections.Generic;
using DALRARA.SwitchBlade;

public class OnNodeStateChangeDispatcher : SwitchBladeInitializableBehaviour
{
	public WorldMapNodeState State;
	[SwitchBladeInject] private MMMNodeView nodeView;
	[SwitchBladeInject] private List<IQueueableActionResponder> responders;

	protected override void Initialized()
	{
		if (isActiveAndEnabled)
		{
			InitializedThenEnabled();
		}
	}

	protected override void InitializedThenEnabled()
	{
		nodeView.OnNodeReconfigured += OnNodeReconfigured;
		nodeView.OnNodeStateChanged += OnNodeStateChanged;
	}

	void OnDisable()
	{
		nodeView.OnNodeReconfigured -= OnNodeReconfigured;
		nodeView.OnNodeStateChanged -= OnNodeStateChanged;
	}

	void OnNodeReconfigured(MMMMapNode node)
	{
		if (node.State == State)
		{
			Dispatch(null, node.State, NodeDispatchTrigger.InitialState);
		}
	}
		
	void OnNodeStateChanged(IPriorityActionQueue actionQueue, WorldMapNodeState newState)
	{
		if (newState == State)
		{
			Dispatch(actionQueue, newState, NodeDispatchTrigger.StateChange);
		}
	}
		
	void Dispatch(IPriorityActionQueue actionQueue, WorldMapNodeState newState, NodeDispatchTrigger trigger)
	{
		// The matched state is wrapped as the provider argument so that responders can read it.
		BasicActionResponse<WorldMapNodeState> stateProvider = new BasicActionResponse<WorldMapNodeState>(newState);

		foreach (var responder in responders)
		{
			responder.DispatchEvent(trigger, actionQueue, stateProvider);
		}
	}
}
