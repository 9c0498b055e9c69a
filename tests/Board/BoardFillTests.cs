using DALRARA.SwitchBlade.GameSystems.TileMatchingSystem;
using Xunit;

public class BoardFillTests : BoardTest
{
    [Fact]
    public void DefaultFillLeavesNoNeighbourOfTheSameId()
    {
        GridManager.InitializeGrid(null);

        for (int x = 0; x < 6; x++)
        {
            for (int y = 0; y < 6; y++)
            {
                Assert.True(CellAt(x, y).HasTile());
                if (x > 0)
                {
                    Assert.NotEqual(IdAt(x - 1, y), IdAt(x, y));
                }
                if (y > 0)
                {
                    Assert.NotEqual(IdAt(x, y - 1), IdAt(x, y));
                }
            }
        }
        Assert.True(Grid.BoardIsSettled);
    }

    [Fact]
    public void PatternFillPlacesItsTilesLeavesHolesAndFillsTheRest()
    {
        var pattern = Pattern((0, 0, "Mayhem"), (3, 3, null));
        pattern.cellTypes = new GridCellType[36];
        for (int i = 0; i < 35; i++)
        {
            pattern.cellTypes[i] = GridCellType.valid;
        }
        
        GridManager.InitializeGrid(pattern);

        Assert.Equal("Mayhem", IdAt(0, 0));
        Assert.True(((MMMTile)CellAt(0, 0).CellTile).HasTag(TileTags.mayhem));
        Assert.Equal(CellType.block, CellAt(5, 5).CellType);
        Assert.False(CellAt(5, 5).HasTile());
        Assert.True(CellAt(3, 3).HasTile());
        Assert.NotEqual(IdAt(2, 3), IdAt(3, 3));
        Assert.NotEqual(IdAt(3, 2), IdAt(3, 3));
        Assert.True(Settle());
    }
}
