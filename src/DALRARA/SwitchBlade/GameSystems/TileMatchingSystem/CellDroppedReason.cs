/*
 * Says whether a cell drop was ended by the user or was forced.
 */
namespace DALRARA.SwitchBlade.GameSystems.TileMatchingSystem
{
    public enum CellDroppedReason
    {
        UserEnd,
        ForcedEnd
    }
}
