using System.Collections.Generic;
using System.Linq;
using DALRARA.SwitchBlade.GameSystems.TileMatchingSystem;
using UnityEngine;
using Xunit;

public class BoardSwapTests : BoardTest
{
    [Fact]
    public void DraggedSwapThatMatchesIsKeptAndMatchedAfterTheDrop()
    {
        GridManager.InitializeGrid(Pattern((1, 0, "Red")));
        Engine.Step();
        var matches = new List<List<Cell>>();
        GridManager.GridEvents.OnMatchHandler += (cells, ids) => matches.Add(cells.ToList());
        var dragged = CellAt(2, 1).CellTile;

        Drag(2, 1, 2, 0);

        Assert.Same(dragged, CellAt(2, 0).CellTile);
        Assert.Empty(matches);
        Engine.RunFor(0.2f);
        Assert.Single(matches);
        Assert.Equal(new[] { new GridCoordinate(0, 0), new GridCoordinate(1, 0), new GridCoordinate(2, 0) },
            matches[0].Select(c => c.CellCoordinate).OrderBy(c => c.x));
        Assert.True(Settle());
        AssertFullAndWithoutRuns();
    }

    [Fact]
    public void DraggedSwapWithoutMatchIsSwappedBack()
    {
        GridManager.InitializeGrid(Pattern((1, 0, "Red")));
        Engine.Step();
        var left = CellAt(4, 0).CellTile;
        var right = CellAt(5, 0).CellTile;
        int moves = 0;
        GridManager.GridEvents.OnTileMovedHandler += cascade => moves++;

        Drag(4, 0, 5, 0);
        Assert.Same(left, CellAt(5, 0).CellTile);
        Engine.RunFor(0.2f);

        Assert.Same(left, CellAt(4, 0).CellTile);
        Assert.Same(right, CellAt(5, 0).CellTile);
        Assert.Equal(2, moves);
        Assert.True(Settle());
        Assert.Equal(CellAt(4, 0).transform.position, left.transform.position);
    }
}
