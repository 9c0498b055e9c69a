using System.Collections.Generic;

namespace DALRARA.SwitchBlade.GameSystems.TileMatchingSystem
{
    public class CellMatchInformation
    {
        public bool AllMatched { get; private set; }
        public Tile Tile { get; private set; }
        public List<Cell> Cells { get; private set; }

        public CellMatchInformation(bool allMatched, Tile tile, List<Cell> cells)
        {
            AllMatched = allMatched;
            Tile = tile;
            Cells = cells;
        }
    }
}
