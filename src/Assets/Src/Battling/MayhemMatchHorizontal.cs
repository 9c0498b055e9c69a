/*
 * Match logic for a horizontal run starting at a given cell. It walks rightward from that cell for
 * as long as cells exist, can match, and compare equal to the origin tile, counting the run. The
 * run length then decides how far the match spreads. A run of exactly 3 gathers the origin's row
 * under an AlwaysMatch comparison, 4 gathers every board cell whose tile matches the origin under
 * the supplied comparison, and 5 or more gathers every board cell under AlwaysMatch. Shorter runs
 * come back unmatched, carrying only the walked cells.
 */
using DALRARA.SwitchBlade.GameSystems.TileMatchingSystem;
using UnityEngine;
public class MayhemMatchHorizontal : IMatchLogic
{

    public CellMatchInformation CheckMatch(Cell cell, Grid grid, ITileMatchComparison tileMatchComparison)
    {
        bool fetching = true;

        // The walk starts at the origin cell itself, so a lone tile gives matchCount 1.
        int x = cell.CellCoordinate.x;
        int y = cell.CellCoordinate.y;

        int matchCount = 0;

        var originTile = cell.CellTile;

        var cells = new System.Collections.Generic.List<Cell>();
        // Stops at a null cell, a cell that cannot match, or the first non-matching tile. Only x
        // increases, so cells left of the origin are never counted.
        while (fetching)
        {
            Cell currentCell = grid.GetCell(new GridCoordinate(x, y));
            if (currentCell == null || !currentCell.CanMatch())
            {
                fetching = false;
                break;
            }
            Tile currentTile = currentCell.CellTile;
            if (tileMatchComparison.Matches(originTile, currentTile))
            {
                matchCount++;
                x++;
                cells.Add(currentCell);
            }
            else
            {
                fetching = false;
            }
        }

        bool isMatched = false;
        // Example: origin at x=2, equal tiles at x=3 and x=4, a different tile at x=5 gives
        // matchCount 3. The walked cells are then replaced by row y's cells.
        if (matchCount == 3)
        {
            tileMatchComparison = new AlwaysMatch();
            cells.Clear();
            // Scans every column of the origin's row, not just the walked run.
            for (int xIter = 0; xIter < grid.Width; xIter++)
            {
                Cell currentCell = grid.GetCell(new GridCoordinate(xIter, y));
                Tile currentTile = currentCell.CellTile;
                if (tileMatchComparison.Matches(originTile, currentTile))
                {
                    cells.Add(currentCell);
                }
            }
            isMatched = true;
        }
        else if (matchCount == 4)
        {
            // The caller's comparison is kept here, so only tiles matching the origin anywhere on
            // the board are gathered.
            cells.Clear();
            for (int xIter = 0; xIter < grid.Width; xIter++)
            {
                for (int yIter = 0; yIter < grid.Height; yIter++)
                {
                    Cell currentCell = grid.GetCell(new GridCoordinate(xIter, yIter));
                    Tile currentTile = currentCell.CellTile;
                    if (tileMatchComparison.Matches(originTile, currentTile))
                    {
                        cells.Add(currentCell);
                    }
                }
            }
            isMatched = true;
        }
        else if (matchCount >= 5)
        {
            // Same full-board scan as the 4-run branch, but with the comparison replaced by
            // AlwaysMatch.
            tileMatchComparison = new AlwaysMatch();
            cells.Clear();
            for (int xIter = 0; xIter < grid.Width; xIter++)
            {
                for (int yIter = 0; yIter < grid.Height; yIter++)
                {
                    Cell currentCell = grid.GetCell(new GridCoordinate(xIter, yIter));
                    Tile currentTile = currentCell.CellTile;
                    if (tileMatchComparison.Matches(originTile, currentTile))
                    {
                        cells.Add(currentCell);
                    }
                }
            }
            isMatched = true;
        }
        // Runs of 1 or 2 reach here with isMatched false and the walked cells still in the list.
        CellMatchInformation results = new CellMatchInformation(isMatched, originTile, cells);
        return results;
    }
}
