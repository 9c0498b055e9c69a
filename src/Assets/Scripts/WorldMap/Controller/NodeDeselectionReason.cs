/// <summary>
/// Records why a world map node lost selection: empty tap, invalid node, UI dismissal or a new
/// selection.
/// </summary>
public enum NodeDeselectionReason
{
	TappedOnEmptySpace,
	TappedOnInvalidNode,
	DismissedByUI,
	SelectedNewNode
}
