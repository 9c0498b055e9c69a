/// <summary>
/// Says whether a node dispatch comes from the initial state or from a state change.
/// </summary>
public enum NodeDispatchTrigger {
	InitialState,
	StateChange
}
