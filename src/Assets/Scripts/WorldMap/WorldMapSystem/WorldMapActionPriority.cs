/// <summary>
/// Named priority constants for world map actions, where zone transitions use priority 100.
/// </summary>
public static class WorldMapActionPriority
{
	public const int ZoneTransition = 100;
}
