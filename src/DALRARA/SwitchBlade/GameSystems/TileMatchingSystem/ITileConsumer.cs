/*
 * Receives tiles to consume through a single method.
 */
namespace DALRARA.SwitchBlade.GameSystems.TileMatchingSystem
{
    public interface ITileConsumer
    {
        void ConsumeTile(Tile tile);
    }
}
