using System.Collections.Generic;
using UnityEngine;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.GameSystems.TileMatchingSystem;

namespace DALRARA.SwitchBlade.GameSystems.TileMatchingSystem
{
    public class CellMatchGrid : IMatchLogic
    {
        public GridCellPattern pattern;
        public float powerPerTile;

        /// <summary>
        /// The pattern's origin sits on the given cell and its offsets only add to its x and y, so
        /// the bounds check tests only the upper edges.
        /// </summary>
        public CellMatchInformation CheckMatch(Cell cell, Grid grid, ITileMatchComparison tileMatchComparison)
        {
            CellTypePattern cellTypePattern = pattern.data;
            Tile gridType = null;
            bool valid = true;
            var cellList = new List<Cell>();
            //Iterate over our bounds
            for (int x = 0; x < cellTypePattern.Width; x++)
            {
                for (int y = 0; y < cellTypePattern.Height; y++)
                {
                    //Only evaluate if we care about this grid cell
                    if (cellTypePattern[x, y] == GridCellType.valid)
                    {
                        int xLoc = cell.CellCoordinate.x + x;
                        int yLoc = cell.CellCoordinate.y + y;

                        //Check if it is within our board boudns. If not there is no match
                        if (xLoc >= grid.Width || yLoc >= grid.Height)
                        {
                            valid = false;
                            // This break leaves only the y loop; later columns are still checked
                            // and can add cells, but valid is never set back to true.
                            break;
                        }

                        Cell gridCell = grid.GameBoard[xLoc, yLoc];

                        //Check if there is no item at this section. If not there is no match
                        if (gridCell.CellTile == null)
                        {
                            valid = false;
                            break;
                        }

                        //If the grid type is not set set it to this type (should only happen the first loop)
                        if (gridType == null)
                        {
                            // The first valid cell's tile is the reference that every later cell
                            // is compared against.
                            gridType = gridCell.CellTile;
                        }

                        //If the types match continue. If not there is no match
                        if (tileMatchComparison.Matches(gridType, gridCell.CellTile))
                        {
                            cellList.Add(gridCell);
                        }
                        else
                        {
                            valid = false;
                            break;
                        }
                    }
                }
            }

            // A pattern with no valid cells returns valid with a null type and an empty list.
            var returnInfo = new CellMatchInformation(valid, gridType, cellList);
            return returnInfo;
        }
    }
}
