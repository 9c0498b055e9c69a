/*
 * Handler signature for a tile's pre-match event.
 */
namespace DALRARA.SwitchBlade.GameSystems.TileMatchingSystem
{
    public delegate void SelfPreMatchDelegate(Tile tile);
}
