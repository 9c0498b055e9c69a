namespace DALRARA.SwitchBlade.GameSystems.TileMatchingSystem
{
    public class Grid
    {
        public Cell[,] GameBoard { get; private set; }
        public float Spacing { get; private set; }
        public int Width => GameBoard.GetLength(0);
        public int Height => GameBoard.GetLength(1);

        public Grid(int width, int height, float spacing)
        {
            GameBoard = new Cell[width, height];
            Spacing = spacing;
        }

        public Cell GetCell(GridCoordinate coordinate)
        {
            if (coordinate.x < 0 || coordinate.y < 0 || coordinate.x >= Width || coordinate.y >= Height)
            {
                return null;
            }
            return GameBoard[coordinate.x, coordinate.y];
        }
    }
}
