using System;
using DALRARA.SwitchBlade.GameSystems.TileMatchingSystem;

[Serializable]
public class MMMTilePattern
{
    public int width;
    public int height;
    public MMMTileData[] tiles = new MMMTileData[0];
    public GridCellType[] cellTypes = new GridCellType[0];

    public MMMTileData this[int x, int y]
    {
        get
        {
            int index = y * width + x;
            if (x < 0 || y < 0 || x >= width || tiles == null || index >= tiles.Length)
            {
                return null;
            }
            return tiles[index];
        }
    }

    public CellTypePattern GenerateGridCellTypePattern()
    {
        var pattern = new CellTypePattern(width, height);
        for (int i = 0; cellTypes != null && i < cellTypes.Length && i < pattern.cells.Length; i++)
        {
            pattern.cells[i] = cellTypes[i];
        }
        return pattern;
    }
}
