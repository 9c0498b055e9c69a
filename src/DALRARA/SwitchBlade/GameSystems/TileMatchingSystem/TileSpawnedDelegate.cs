/*
 * Handler signature for a tile spawn event.
 */
namespace DALRARA.SwitchBlade.GameSystems.TileMatchingSystem
{
    public delegate void TileSpawnedDelegate(Tile tile);
}
