/*
 * Handler signature for adjacent-match events, which receives the affected tile.
 */
namespace DALRARA.SwitchBlade.GameSystems.TileMatchingSystem
{
    public delegate void AdjacentMatchDelegate(Tile tile);
}
