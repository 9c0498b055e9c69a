/*
 * Reports a match whenever the second tile exists and is matchable, ignoring the first tile.
 */
using DALRARA.SwitchBlade.GameSystems.TileMatchingSystem;

public class AlwaysMatch : ITileMatchComparison
{
	public AlwaysMatch()
	{
	}

	public bool Matches(Tile tile1, Tile tile2)
	{
		if (tile2 != null && tile2.Matchable)
		{
			return true;
		}
		return false;
	}
}
