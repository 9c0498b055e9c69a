/*
 * An internal check for whether a given tile is a mayhem tile.
 */
using DALRARA.SwitchBlade.GameSystems.TileMatchingSystem;

internal interface ITileQuery
{
    bool IsMayhemTile(Tile tile);
}
