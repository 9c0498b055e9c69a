/// <summary>
/// Says whether a world map zone is locked or unlocked.
/// </summary>
public enum WorldMapZoneState
{
	Locked,
	Unlocked
}
