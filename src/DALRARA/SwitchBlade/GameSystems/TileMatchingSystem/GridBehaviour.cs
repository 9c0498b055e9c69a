using System.Collections.Generic;
using System.Linq;
using DALRARA.SwitchBlade.Util.Lenses;
using DALRARA.SwitchBlade.Util.Promise;
using UnityEngine;

namespace DALRARA.SwitchBlade.GameSystems.TileMatchingSystem
{
    public class GridBehaviour : MonoBehaviour, IGridMovementManager, IGridMatcher, IGridEvents, IGridManipulation
    {
        private const float tileSpeed = 12f;

        public event MatchEventDelegate OnMatchHandler;
        public event TileMoved OnTileMovedHandler;

        [SwitchBladeInject]
        private CellCreationFactory cellCreationFactory;
        [SwitchBladeInject]
        private ITileProducer tileProducer;
        [SwitchBladeInjectOptional]
        private ITileConsumer tileConsumer;
        [SwitchBladeInject]
        private ITileMatchComparison tileMatchComparison;

        private Grid grid;
        private GridCascadeLogic cascadeLogic;
        private Cell[] cellsInFallOrder;
        private readonly List<IMatchLogic> matchers = new List<IMatchLogic>();
        private readonly List<KeyValuePair<Lens, GridCellPattern>> gridLocks = new List<KeyValuePair<Lens, GridCellPattern>>();
        private readonly List<KeyValuePair<Cell, Cell>> pendingSwaps = new List<KeyValuePair<Cell, Cell>>();
        private readonly List<Deferred> settledPromises = new List<Deferred>();
        private readonly List<Deferred> movedPromises = new List<Deferred>();

        public Grid Grid => grid;

        public void InitializeGrid(float spacing, CellTypePattern pattern, GridCascadeLogic gridCascadeLogic)
        {
            if (grid != null)
            {
                foreach (var oldCell in grid.GameBoard)
                {
                    Destroy(oldCell.gameObject);
                }
            }
            cascadeLogic = gridCascadeLogic ?? new GridCascadeLogic(CascadeDirection.Down);
            grid = new Grid(pattern.Width, pattern.Height, spacing);
            tileProducer.SetTileSize(spacing);
            for (int x = 0; x < pattern.Width; x++)
            {
                for (int y = 0; y < pattern.Height; y++)
                {
                    var cell = cellCreationFactory.Create(transform, new GridCoordinate(x, y), spacing, pattern[x, y] == GridCellType.valid);
                    cell.AttachToGrid(this);
                    grid.GameBoard[x, y] = cell;
                }
            }
            var step = cascadeLogic.SourceStep;
            cellsInFallOrder = grid.GameBoard.Cast<Cell>().OrderBy(c => c.CellCoordinate.x * step.x + c.CellCoordinate.y * step.y).ToArray();
        }

        public void InstallMatcher(IMatchLogic cellMatch)
        {
            if (!matchers.Contains(cellMatch))
            {
                matchers.Add(cellMatch);
            }
        }

        public void UninstallMatcher(IMatchLogic cellMatch)
        {
            matchers.Remove(cellMatch);
        }

        public Cell GetCell(int x, int y)
        {
            return grid.GetCell(new GridCoordinate(x, y));
        }

        public Tile GenerateTile(Transform parent, params TileID[] exclude)
        {
            return tileProducer.RequestTile(parent, exclude);
        }

        public void PopulateGrid()
        {
            for (int x = 0; x < grid.Width; x++)
            {
                for (int y = 0; y < grid.Height; y++)
                {
                    var cell = grid.GameBoard[x, y];
                    if (cell.CellType != CellType.Normal || cell.HasTile())
                    {
                        continue;
                    }
                    var exclude = new List<TileID>();
                    foreach (var neighbour in new[] { GetCell(x - 1, y), GetCell(x, y - 1) })
                    {
                        if (neighbour != null && neighbour.HasTile())
                        {
                            exclude.Add(neighbour.CellTile.TileID);
                        }
                    }
                    var tile = GenerateTile(cell.transform, exclude.ToArray());
                    cell.AddTile(tile);
                    tile.transform.position = cell.transform.position;
                }
            }
        }

        internal void ConsumeTile(Tile tile)
        {
            if (tileConsumer != null)
            {
                tileConsumer.ConsumeTile(tile);
            }
            else
            {
                Destroy(tile.gameObject);
            }
        }

        public Lens LockGrid(GridCellPattern lockPattern = null)
        {
            var lens = new Lens();
            var entry = new KeyValuePair<Lens, GridCellPattern>(lens, lockPattern);
            gridLocks.Add(entry);
            lens.Always(() => gridLocks.Remove(entry));
            return lens;
        }

        public bool IsCellLocked(Cell cell)
        {
            foreach (var gridLock in gridLocks)
            {
                if (gridLock.Value == null || gridLock.Value.data[cell.CellCoordinate.x, cell.CellCoordinate.y] == GridCellType.valid)
                {
                    return true;
                }
            }
            return false;
        }

        public Cell RequestMove(Cell cell1, Cell cell2)
        {
            if (grid == null || cell1 == null || cell2 == null || cell1 == cell2 || !cell1.HasTile())
            {
                return null;
            }
            int dx = cell2.CellCoordinate.x - cell1.CellCoordinate.x;
            int dy = cell2.CellCoordinate.y - cell1.CellCoordinate.y;
            var target = Mathf.Abs(dx) >= Mathf.Abs(dy)
                ? GetCell(cell1.CellCoordinate.x + System.Math.Sign(dx), cell1.CellCoordinate.y)
                : GetCell(cell1.CellCoordinate.x, cell1.CellCoordinate.y + System.Math.Sign(dy));
            if (target == null || target.CellType != CellType.Normal || !target.HasTile() || IsCellLocked(cell1) || IsCellLocked(target))
            {
                return null;
            }
            if (!cell1.CellTile.Movable || !target.CellTile.Movable)
            {
                return null;
            }
            Swap(cell1, target);
            pendingSwaps.Add(new KeyValuePair<Cell, Cell>(cell1, target));
            ReportMoved(false);
            return target;
        }

        private void Swap(Cell a, Cell b)
        {
            var tileA = a.RemoveTile();
            var tileB = b.RemoveTile();
            a.AddTile(tileB);
            b.AddTile(tileA);
            a.ChangeState(CellState.settling);
            b.ChangeState(CellState.settling);
        }

        private void ReportMoved(bool cascade)
        {
            OnTileMovedHandler?.Invoke(cascade);
            ResolveAll(movedPromises);
        }

        private static void ResolveAll(List<Deferred> promises)
        {
            var resolving = promises.ToList();
            promises.Clear();
            foreach (var promise in resolving)
            {
                promise.Resolve();
            }
        }

        public void MatchTiles()
        {
            if (grid == null)
            {
                return;
            }
            var matched = new List<Cell>();
            var installed = matchers.ToList();
            foreach (var cell in grid.GameBoard)
            {
                if (!cell.CanMatch())
                {
                    continue;
                }
                foreach (var matcher in installed)
                {
                    var info = matcher.CheckMatch(cell, grid, tileMatchComparison);
                    if (info == null || !info.AllMatched)
                    {
                        continue;
                    }
                    foreach (var matchedCell in info.Cells)
                    {
                        if (matchedCell != null && matchedCell.CanMatch() && !matched.Contains(matchedCell))
                        {
                            matched.Add(matchedCell);
                        }
                    }
                }
            }

            var swaps = pendingSwaps.ToList();
            pendingSwaps.Clear();
            if (swaps.Count > 0 && !swaps.Any(s => matched.Contains(s.Key) || matched.Contains(s.Value)))
            {
                for (int i = swaps.Count - 1; i >= 0; i--)
                {
                    if (swaps[i].Key.HasTile() && swaps[i].Value.HasTile())
                    {
                        Swap(swaps[i].Key, swaps[i].Value);
                    }
                }
                ReportMoved(false);
                return;
            }
            if (matched.Count == 0)
            {
                return;
            }

            var tileIDMatches = new Dictionary<TileID, IEnumerable<Tile>>();
            foreach (var group in matched.GroupBy(c => c.CellTile.TileID))
            {
                tileIDMatches[group.Key] = group.Select(c => c.CellTile).ToList();
            }
            var matchedTiles = matched.Select(c => c.CellTile).ToList();
            OnMatchHandler?.Invoke(matched, tileIDMatches);

            var adjacent = new List<Tile>();
            foreach (var cell in matched)
            {
                var c = cell.CellCoordinate;
                foreach (var neighbour in new[] { GetCell(c.x - 1, c.y), GetCell(c.x + 1, c.y), GetCell(c.x, c.y - 1), GetCell(c.x, c.y + 1) })
                {
                    if (neighbour != null && neighbour.HasTile() && !matched.Contains(neighbour) && !adjacent.Contains(neighbour.CellTile))
                    {
                        adjacent.Add(neighbour.CellTile);
                    }
                }
            }
            foreach (var tile in adjacent)
            {
                tile.AdjacentMatch();
            }
            foreach (var tile in matchedTiles)
            {
                tile.MatchTile("Finish");
            }
        }

        public bool BoardIsSettled
        {
            get
            {
                if (grid == null)
                {
                    return false;
                }
                foreach (var cell in grid.GameBoard)
                {
                    if (cell.CellType != CellType.Normal)
                    {
                        continue;
                    }
                    if (!cell.HasTile() || cell.State != CellState.idle || cell.CellTile.IsMatching)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public IPromise BoardSettled()
        {
            var promise = new Deferred();
            if (BoardIsSettled)
            {
                promise.Resolve();
            }
            else
            {
                settledPromises.Add(promise);
            }
            return promise;
        }

        public IPromise BoardMoved()
        {
            var promise = new Deferred();
            movedPromises.Add(promise);
            return promise;
        }

        public void Update()
        {
            if (grid == null)
            {
                return;
            }
            Cascade();
            bool moving = MoveTiles();
            if (!moving)
            {
                bool received = false;
                foreach (var cell in grid.GameBoard)
                {
                    if (cell.State == CellState.recieved)
                    {
                        received = true;
                        cell.ChangeState(CellState.idle);
                    }
                }
                if (received)
                {
                    MatchTiles();
                }
            }
            if (settledPromises.Count > 0 && BoardIsSettled)
            {
                ResolveAll(settledPromises);
            }
        }

        private void Cascade()
        {
            bool moved = false;
            var entries = new Dictionary<GridCoordinate, int>();
            foreach (var cell in cellsInFallOrder)
            {
                if (cell.CellType != CellType.Normal || cell.HasTile())
                {
                    continue;
                }
                var cascade = cascadeLogic.GetNextCascade(cell, this);
                if (cascade.Blocked)
                {
                    continue;
                }
                Tile tile;
                if (cascade.SourceCell != null)
                {
                    tile = cascade.SourceCell.RemoveTile();
                    cascade.SourceCell.ChangeState(CellState.idle);
                }
                else
                {
                    int queued;
                    entries.TryGetValue(cascade.EntryCoordinate, out queued);
                    entries[cascade.EntryCoordinate] = queued + 1;
                    var step = cascadeLogic.SourceStep;
                    var entry = new Vector3((cascade.EntryCoordinate.x + step.x * queued) * grid.Spacing, (cascade.EntryCoordinate.y + step.y * queued) * grid.Spacing, 0);
                    tile = GenerateTile(cell.transform);
                    tile.transform.position = transform.TransformPoint(entry);
                }
                cell.AddTile(tile);
                cell.ChangeState(CellState.recieving);
                moved = true;
            }
            if (moved)
            {
                ReportMoved(true);
            }
        }

        private bool MoveTiles()
        {
            bool moving = false;
            float maxStep = tileSpeed * grid.Spacing * Time.deltaTime;
            foreach (var cell in grid.GameBoard)
            {
                if (cell.State != CellState.recieving && cell.State != CellState.settling)
                {
                    continue;
                }
                if (!cell.HasTile())
                {
                    cell.ChangeState(CellState.idle);
                    continue;
                }
                var tileTransform = cell.CellTile.transform;
                tileTransform.position = Vector3.MoveTowards(tileTransform.position, cell.transform.position, maxStep);
                if ((tileTransform.position - cell.transform.position).sqrMagnitude > 0.000001f)
                {
                    moving = true;
                    continue;
                }
                tileTransform.position = cell.transform.position;
                cell.ChangeState(cell.State == CellState.recieving ? CellState.recieved : CellState.idle);
            }
            return moving;
        }
    }
}
