/*
 * The four directions in which a grid cascade can move.
 */
namespace DALRARA.SwitchBlade.GameSystems.TileMatchingSystem
{
    public enum CascadeDirection
    {
        Left,
        Right,
        Up,
        Down
    }
}
