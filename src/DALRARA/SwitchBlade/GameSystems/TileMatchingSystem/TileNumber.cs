/*
 * Tile number selector, where any takes value zero and tile1 to tile5 follow.
 */
namespace DALRARA.SwitchBlade.GameSystems.TileMatchingSystem
{
    public enum TileNumber
    {
        any,
        tile1,
        tile2,
        tile3,
        tile4,
        tile5
    }
}
