/*
 * Finds the match that starts at a cell by counting a run of matching tiles upward from it, then
 * widens the result according to the run's length. The run begins with the cell itself and grows
 * in y until a cell is missing, cannot match, or fails the comparison. A run of 3 takes every
 * matchable tile in that column. A run of 4 takes every tile on the grid that matches the starting
 * tile, and 5 or more takes every matchable tile on the grid. Shorter runs return just the run,
 * with the flag false.
 */
using DALRARA.SwitchBlade.GameSystems.TileMatchingSystem;
using System.Collections.Generic;

public class MayhemMatchVertical : IMatchLogic
{
    public MayhemMatchVertical()
    {
    }

    public CellMatchInformation CheckMatch(Cell cell, Grid grid, ITileMatchComparison tileMatchComparison)
    {
        bool keepChecking = true;
        int x = cell.CellCoordinate.x;
        int y = cell.CellCoordinate.y;
        int matchCount = 0;
        Tile cellTile = cell.CellTile;

        var matchedCells = new List<Cell>();
        // The starting cell is counted first, because it is compared with its own tile. For
        // example, matching tiles at y = 1, 2, 3 and a different tile at y = 4 give matchCount 3,
        // and a starting cell that cannot match gives 0 and an empty list.
        while (keepChecking)
        {
            var checkedCell = grid.GetCell(new GridCoordinate(x, y));
            if (checkedCell == null || !checkedCell.CanMatch())
            {
                keepChecking = false;
                continue;
            }
            var checkedTile = checkedCell.CellTile;
            bool matched = tileMatchComparison.Matches(cellTile, checkedTile);
            if (matched)
            {
                matchCount++;
                y++;
                matchedCells.Add(checkedCell);
            }
            else
            {
                keepChecking = false;
            }
        }
        bool allMatched = false;

        // With AlwaysMatch, the whole column x is collected by matchability rather than by tile
        // type; each y from 0 to Height - 1 must yield a cell.
        if (matchCount == 3)
        {
            tileMatchComparison = new AlwaysMatch();
            matchedCells.Clear();
            for (int yy = 0; yy < grid.Height; yy++)
            {
                var checkedCell = grid.GetCell(new GridCoordinate(x, yy));
                var checkedTile = checkedCell.CellTile;
                bool matched = tileMatchComparison.Matches(cellTile, checkedTile);
                if (matched)
                {
                    matchedCells.Add(checkedCell);

                }
            }
            allMatched = true;
        }
        else if (matchCount == 4)
        {
            // Keeps the caller's comparison, so only tiles of the same kind are collected, from
            // anywhere on the grid.
            matchedCells.Clear();
            for (int xx = 0; xx < grid.Width; xx++)
            {
                for (int yy = 0; yy < grid.Height; yy++)
                {
                    var checkedCell = grid.GetCell(new GridCoordinate(xx, yy));
                    var checkedTile = checkedCell.CellTile;
                    bool matched = tileMatchComparison.Matches(cellTile, checkedTile);
                    if (matched)
                    {
                        matchedCells.Add(checkedCell);
                    }
                }
            }
            allMatched = true;
        }
        else if (matchCount >= 5)
        {
            // Its a game reset
            tileMatchComparison = new AlwaysMatch();
            matchedCells.Clear();
            for (int xx = 0; xx < grid.Width; xx++)
            {
                for (int yy = 0; yy < grid.Height; yy++)
                {
                    var checkedCell = grid.GetCell(new GridCoordinate(xx, yy));
                    var checkedTile = checkedCell.CellTile;
                    bool matched = tileMatchComparison.Matches(cellTile, checkedTile);
                    if (matched)
                    {
                        matchedCells.Add(checkedCell);
                    }
                }
            }
            allMatched = true;
        }
        // allMatched is true only for runs of 3 or more.
        CellMatchInformation cellMatchInformation = new CellMatchInformation(allMatched, cellTile, matchedCells);

        return cellMatchInformation;
    }
}
