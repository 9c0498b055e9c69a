/*
 * Sets how tiles are interpolated when they move: linear or smooth.
 */
namespace DALRARA.SwitchBlade.GameSystems.TileMatchingSystem
{
    public enum TileMoveMode
    {
        linear,
        smooth
    }
}
