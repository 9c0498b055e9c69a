using System.Collections.Generic;
using System.Linq;
using DALRARA.SwitchBlade.GameSystems.TileMatchingSystem;
using UnityEngine;
using Xunit;

public class BoardMatchTests : BoardTest
{
    [Fact]
    public void RunOfThreeMatchesFallsRefillsAndSettles()
    {
        GridManager.InitializeGrid(Pattern((0, 1, "Red")));
        var comparison = Context.Container.Resolve<ITileMatchComparison>();
        var shape = ScriptableObject.CreateInstance<GridCellPattern>();
        shape.data = new CellTypePattern(1, 3);
        var cellMatchGrid = new CellMatchGrid { pattern = shape };
        Assert.Equal(3, cellMatchGrid.CheckMatch(CellAt(0, 0), Grid.Grid, comparison).Cells.Count);
        Assert.True(cellMatchGrid.CheckMatch(CellAt(0, 0), Grid.Grid, comparison).AllMatched);
        Assert.False(cellMatchGrid.CheckMatch(CellAt(1, 0), Grid.Grid, comparison).AllMatched);

        var matched = CellAt(0, 0).CellTile;
        var falling = CellAt(0, 3).CellTile;
        var neighbour = CellAt(1, 1).CellTile;
        var events = new List<string>();
        matched.OnSelfPreMatchHandler += t => events.Add("pre");
        matched.OnSelfMatchHandler += t => events.Add("matched");
        neighbour.OnAdjacentMatchHandler += t => events.Add("adjacent");
        Dictionary<TileID, IEnumerable<Tile>> byId = null;
        GridManager.GridEvents.OnMatchHandler += (cells, ids) => byId = byId ?? ids;

        GridManager.StartCoroutine(GridManager.MatchTilesAfter(0));
        Engine.Step();

        Assert.Equal("Red", byId.Single().Key.ID);
        Assert.Equal(3, byId.Single().Value.Count());
        Assert.False(Grid.BoardIsSettled);
        Assert.True(Settle());
        Assert.Equal(new[] { "adjacent", "pre", "matched" }, events.Take(3));
        Assert.True(matched == null);
        Assert.Same(falling, CellAt(0, 0).CellTile);
        Assert.Equal(CellAt(0, 0).transform.position, falling.transform.position);
        AssertFullAndWithoutRuns();
    }

    [Fact]
    public void MayhemRulesTakeTheLineEveryTileOfTheIdOrTheBoard()
    {
        var comparison = Context.Container.Resolve<ITileMatchComparison>();
        GridManager.InitializeGrid(Pattern((0, 1, "Red"), (0, 3, "Red"), (0, 4, "Green")));
        int reds = Grid.Grid.GameBoard.Cast<Cell>().Count(c => c.CellTile.TileID.ID == "Red");
        var four = new MayhemMatchVertical().CheckMatch(CellAt(0, 0), Grid.Grid, comparison);
        Assert.True(four.AllMatched);
        Assert.Equal(reds, four.Cells.Count);
        Assert.All(four.Cells, c => Assert.Equal("Red", c.CellTile.TileID.ID));
        var three = new MayhemMatchVertical().CheckMatch(CellAt(0, 1), Grid.Grid, comparison);
        Assert.Equal(Enumerable.Range(0, 6), three.Cells.Select(c => c.CellCoordinate.y).OrderBy(y => y));
        Assert.All(three.Cells, c => Assert.Equal(0, c.CellCoordinate.x));
        Assert.False(new MayhemMatchVertical().CheckMatch(CellAt(0, 3), Grid.Grid, comparison).AllMatched);

        GridManager.InitializeGrid(Pattern((0, 1, "Red"), (0, 3, "Red")));
        Assert.Equal(36, new MayhemMatchVertical().CheckMatch(CellAt(0, 0), Grid.Grid, comparison).Cells.Count);

        GridManager.InitializeGrid(Pattern((1, 0, "Red"), (2, 0, "Red")));
        var row = new MayhemMatchHorizontal().CheckMatch(CellAt(0, 0), Grid.Grid, comparison);
        Assert.True(row.AllMatched);
        Assert.Equal(Enumerable.Range(0, 6), row.Cells.Select(c => c.CellCoordinate.x).OrderBy(x => x));
        Assert.All(row.Cells, c => Assert.Equal(0, c.CellCoordinate.y));

        var mayhem = new MayhemMatchHorizontal();
        GridManager.GridManipulation.InstallMatcher(mayhem);
        int matchedCells = 0;
        GridManager.GridEvents.OnMatchHandler += (cells, ids) => matchedCells = matchedCells == 0 ? cells.Count() : matchedCells;
        GridManager.StartCoroutine(GridManager.MatchTilesAfter(0));
        Engine.Step();
        Assert.Equal(6, matchedCells);
        GridManager.GridManipulation.UninstallMatcher(mayhem);
        Assert.True(Settle());
    }
}
