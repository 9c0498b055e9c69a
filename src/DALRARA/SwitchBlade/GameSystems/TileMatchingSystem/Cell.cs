using DALRARA.SwitchBlade.Util;
using DALRARA.SwitchBlade.Util.Lenses;
using UnityEngine;

namespace DALRARA.SwitchBlade.GameSystems.TileMatchingSystem
{
    public class Cell : MonoBehaviour
    {
        public CellTile cellTile = new CellTile();

        private GridCoordinate coordinate;
        private float spacing = 1;
        private CellType cellType = CellType.Normal;
        private CellState state = CellState.idle;
        private GridBehaviour gridBehaviour;
        private Tile housedTile;
        private LensManager<Lens> selectedLenses = new LensManager<Lens>();

        public GridCoordinate CellCoordinate => coordinate;
        public GridCoordinate Coords => coordinate;
        public CellType CellType => cellType;
        public CellState State => state;
        public Tile CellTile => cellTile.TileOccupant;
        public bool Selected => selectedLenses.AnyLensesExist();

        public void SetupCell(GridCoordinate cellLocation, float cellSpacing, bool interactable)
        {
            coordinate = cellLocation;
            spacing = cellSpacing;
            cellType = interactable ? CellType.Normal : CellType.block;
            name = "Cell " + cellLocation.x + "," + cellLocation.y;
            transform.localPosition = new Vector3(cellLocation.x * cellSpacing, cellLocation.y * cellSpacing, 0);
            gameObject.layer = LayerMask.NameToLayer("Cell");
            if (interactable)
            {
                var box = gameObject.AddComponent<BoxCollider2D>();
                box.size = new Vector2(cellSpacing, cellSpacing);
            }
            cellTile.CellTileMatched += HandleCellTileMatched;
        }

        internal void AttachToGrid(GridBehaviour grid)
        {
            gridBehaviour = grid;
        }

        public bool HasTile()
        {
            return !cellTile.IsEmpty();
        }

        public bool CanMatch()
        {
            return cellType == CellType.Normal && HasTile() && state != CellState.recieving && CellTile.Matchable;
        }

        public void AddTile(Tile tile)
        {
            cellTile.HouseTile(tile);
            housedTile = tile;
            tile.transform.SetParent(transform, true);
        }

        public Tile RemoveTile()
        {
            housedTile = null;
            return cellTile.EvictTile();
        }

        public void DestroyTile()
        {
            if (!HasTile())
            {
                return;
            }
            var tile = RemoveTile();
            if (gridBehaviour != null)
            {
                gridBehaviour.ConsumeTile(tile);
            }
            else
            {
                Destroy(tile.gameObject);
            }
        }

        public void ChangeState(CellState newState)
        {
            state = newState;
        }

        public Lens CreateSelectedLens()
        {
            return selectedLenses.CreateLens();
        }

        public Vector2 GetPositionInCell(Vector3 worldPosition)
        {
            Vector3 local = worldPosition - transform.position;
            return new Vector2(local.x / spacing + 0.5f, local.y / spacing + 0.5f);
        }

        public void TapCell()
        {
            if (HasTile() && state != CellState.recieving)
            {
                CellTile.Tap();
            }
        }

        private void HandleCellTileMatched()
        {
            var tile = housedTile;
            housedTile = null;
            state = CellState.idle;
            if (gridBehaviour != null && tile != null)
            {
                gridBehaviour.ConsumeTile(tile);
            }
        }
    }
}
