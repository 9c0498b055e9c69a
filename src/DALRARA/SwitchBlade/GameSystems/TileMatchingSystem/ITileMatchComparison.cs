/*
 * Decides whether two tiles count as matching.
 */
namespace DALRARA.SwitchBlade.GameSystems.TileMatchingSystem
{
    public interface ITileMatchComparison
    {
        bool Matches(Tile tile1, Tile tile2);
    }
}
