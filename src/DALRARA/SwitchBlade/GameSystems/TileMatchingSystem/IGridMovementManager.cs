/*
 * Requests a move between two cells and raises an event when tiles move.
 */
namespace DALRARA.SwitchBlade.GameSystems.TileMatchingSystem
{
    public interface IGridMovementManager
    {
        event TileMoved OnTileMovedHandler;
        Cell RequestMove(Cell cell1, Cell cell2);
    }
}
