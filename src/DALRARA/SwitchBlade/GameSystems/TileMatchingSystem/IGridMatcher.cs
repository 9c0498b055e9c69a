/*
 * Triggers a tile matching pass over the grid.
 */
namespace DALRARA.SwitchBlade.GameSystems.TileMatchingSystem
{
    public interface IGridMatcher
    {
        void MatchTiles();
    }
}
