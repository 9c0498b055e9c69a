/*
 * Checks a cell for a match in a grid, using a tile comparison rule.
 */
namespace DALRARA.SwitchBlade.GameSystems.TileMatchingSystem
{
    public interface IMatchLogic
    {
        CellMatchInformation CheckMatch(Cell cell, Grid grid, ITileMatchComparison tileMatchComparison);
    }
}
