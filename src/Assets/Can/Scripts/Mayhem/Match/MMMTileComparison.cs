/*
 * Matches two non-null tiles whose TileID.ID values are equal; a null tile never matches.
 */
using DALRARA.SwitchBlade.GameSystems.TileMatchingSystem;

public class MMMTileComparison : ITileMatchComparison
{
    public MMMTileComparison()
    {
    }

	public bool Matches(Tile tile1, Tile tile2)
	{
		if (tile1 != null && tile2 != null && tile1.TileID.ID.Equals(tile2.TileID.ID))
		{
			return true;
		}
		return false;
	}
}
