using System.Collections.Generic;

namespace DALRARA.SwitchBlade.GameSystems.TileMatchingSystem
{
    public class CellMatchVertical : IMatchLogic
    {
        public CellMatchInformation CheckMatch(Cell cell, Grid grid, ITileMatchComparison tileMatchComparison)
        {
            var cells = new List<Cell>();
            var origin = cell.CellTile;
            var coordinate = cell.CellCoordinate;
            var current = cell;
            while (current != null && current.CanMatch() && tileMatchComparison.Matches(origin, current.CellTile))
            {
                cells.Add(current);
                coordinate = new GridCoordinate(coordinate.x + 0, coordinate.y + 1);
                current = grid.GetCell(coordinate);
            }
            return new CellMatchInformation(cells.Count >= 3, origin, cells);
        }
    }
}
