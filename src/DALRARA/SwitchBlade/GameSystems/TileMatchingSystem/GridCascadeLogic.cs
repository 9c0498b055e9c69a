namespace DALRARA.SwitchBlade.GameSystems.TileMatchingSystem
{
    public class CascadeInfo
    {
        public Cell SourceCell;
        public GridCoordinate EntryCoordinate;
        public bool Blocked;
    }

    public class GridCascadeLogic : IGridCascadeLogic
    {
        private CascadeDirection direction;

        public GridCascadeLogic(CascadeDirection direction)
        {
            this.direction = direction;
        }

        public GridCoordinate SourceStep
        {
            get
            {
                switch (direction)
                {
                    case CascadeDirection.Left:
                        return new GridCoordinate(1, 0);
                    case CascadeDirection.Right:
                        return new GridCoordinate(-1, 0);
                    case CascadeDirection.Up:
                        return new GridCoordinate(0, -1);
                    default:
                        return new GridCoordinate(0, 1);
                }
            }
        }

        public CascadeInfo GetNextCascade(Cell cell, GridBehaviour gridBehaviour)
        {
            var step = SourceStep;
            var info = new CascadeInfo();
            var coordinate = cell.CellCoordinate;
            while (true)
            {
                coordinate = new GridCoordinate(coordinate.x + step.x, coordinate.y + step.y);
                var source = gridBehaviour.Grid.GetCell(coordinate);
                if (source == null)
                {
                    info.EntryCoordinate = coordinate;
                    return info;
                }
                if (source.CellType != CellType.Normal || !source.HasTile())
                {
                    continue;
                }
                if (source.cellTile.TileCascadable())
                {
                    info.SourceCell = source;
                }
                else
                {
                    info.Blocked = true;
                }
                return info;
            }
        }
    }
}
