/// <summary>
/// Progress of a world map node, from locked through unvisited and visited to complete.
/// </summary>
public enum WorldMapNodeState {
	Locked,
	UnlockedUnvisited,
	UnlockedVisited,
	Complete
}
