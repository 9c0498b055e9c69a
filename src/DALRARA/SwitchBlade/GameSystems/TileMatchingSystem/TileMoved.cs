/*
 * Handler for tile movement, flagging whether the move was a cascade.
 */
namespace DALRARA.SwitchBlade.GameSystems.TileMatchingSystem
{
    public delegate void TileMoved(bool cascade);
}
