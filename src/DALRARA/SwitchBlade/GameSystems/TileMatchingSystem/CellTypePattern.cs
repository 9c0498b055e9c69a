using System;

namespace DALRARA.SwitchBlade.GameSystems.TileMatchingSystem
{
    [Serializable]
    public class CellTypePattern
    {
        public int width;
        public int height;
        public GridCellType[] cells = new GridCellType[0];

        public CellTypePattern()
        {
        }

        public CellTypePattern(int width, int height)
        {
            this.width = width;
            this.height = height;
            cells = new GridCellType[width * height];
            for (int i = 0; i < cells.Length; i++)
            {
                cells[i] = GridCellType.valid;
            }
        }

        public int Width => width;
        public int Height => height;

        public GridCellType this[int x, int y]
        {
            get
            {
                if (x < 0 || y < 0 || x >= width || y >= height)
                {
                    return GridCellType.invalid;
                }
                int index = y * width + x;
                return cells == null || index >= cells.Length ? GridCellType.valid : cells[index];
            }
        }
    }
}
