/*
 * Handler signature for a tile tap event.
 */
namespace DALRARA.SwitchBlade.GameSystems.TileMatchingSystem
{
    public delegate void TileTappedDelegate(Tile tile);
}
