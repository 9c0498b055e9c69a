/*
 * Handler signature for a tile's own match event.
 */
namespace DALRARA.SwitchBlade.GameSystems.TileMatchingSystem
{
    public delegate void SelfMatchDelegate(Tile tile);
}
