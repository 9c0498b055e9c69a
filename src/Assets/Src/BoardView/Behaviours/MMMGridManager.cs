/*
 * Sets up and edits the match board, delegating grid storage, matching and events to the injected
 * GridBehaviour. InitializeGrid builds cells from a tile pattern or from the default pattern,
 * installs horizontal and vertical matchers, then fills the board while holding the tile manager's
 * deny-mayhem lens. The Remove methods scan every cell and call MatchTile with "Finish" on each
 * occupant that meets a condition, and ReplaceTile swaps a single cell's tile. The remaining
 * members convert cell positions to screen points and expose the grid through its interfaces.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Extension;
using DALRARA.SwitchBlade.GameSystems.TileMatchingSystem;
using DALRARA.SwitchBlade.Util;
using DALRARA.SwitchBlade.Util.Lenses;
using UnityEngine;

/**
Manages our grid.
**/
public class MMMGridManager : SwitchBladeInitializableBehaviour, IGridInfo, IGridAction
{
    /// <summary>
    /// Passed to the grid when it is built. GetCellScreenLocation reads the spacing back from the
    /// grid, not from this field.
    /// </summary>
    public float spacing;

    [SerializeField]
    private CellDragHandler cellDragHandler;
    public GridCellPattern defaultGridPattern;

    public Camera gridCamera;

    [SerializeField]
    private float BaseScreenPercentX = 0.5f;
    [SerializeField]
    private float BaseScreenPercentY = 0.34f;

    [SwitchBladeInject]
    public GridCascadeLogic gridCascadeLogic;
    [SwitchBladeInject]
    private GridBehaviour gridBehaviour;
    [SwitchBladeInject]
    private MMMTileManager mmmTileManager;
    [SwitchBladeInject]
    private ITileTapMessaging tapTileMessaging;
    /*************************************** METHODS ***************************************/



    protected override void Initialized()
    {
        Initialize();
    }

    /// <summary>
    /// A null pattern falls back to defaultGridPattern.data for cell types and to
    /// GridBehaviour.PopulateGrid for tiles.
    /// </summary>
    public void InitializeGrid(MMMTilePattern tilePattern)
    {
        if (tilePattern != null)
        {
            gridBehaviour.InitializeGrid(spacing, tilePattern.GenerateGridCellTypePattern(), gridCascadeLogic);
        }
        else
        {
            gridBehaviour.InitializeGrid(spacing, defaultGridPattern.data, gridCascadeLogic);
        }
        // Matchers are installed after the cells exist and before any tiles are placed.
        gridBehaviour.InstallMatcher(new CellMatchHorizontal());
        gridBehaviour.InstallMatcher(new CellMatchVertical());


        // Taken before either fill path and finished after it, so the whole synchronous initial
        // fill runs under this lens.
        Lens generationLens = mmmTileManager.DenyMayhemTilesLens();
        if (tilePattern != null)
        {
            PopulateGrid(tilePattern);
        }
        else
        {
            gridBehaviour.PopulateGrid();
        }

        generationLens.Finish();
    }

    /// <summary>
    /// Empty cells are skipped before the cast; a non-empty occupant that is not an MMMTile makes
    /// the cast throw.
    /// </summary>
    public void RemoveAllTilesOfCharacter(CharacterController character)
    {
        Cell cell;
        Cell[,] gameBoard = gridBehaviour.Grid.GameBoard;
        int gameBoardWidth = gameBoard.GetLength(0);
        int gameBoardHeight = gameBoard.GetLength(1);
        for (int i = 0; i < gameBoardWidth; ++i)
        {
            for (int j = 0; j < gameBoardHeight; ++j)
            {
                cell = gameBoard[i, j];
                if (!cell.cellTile.IsEmpty() && ((MMMTile)cell.cellTile.TileOccupant).characterOwner == character)
                {
                    // Each Remove method hands selected tiles to MatchTile with "Finish" instead
                    // of destroying the cell's tile directly.
                    cell.cellTile.TileOccupant.MatchTile("Finish");
                }
            }
        }
    }

    public void RemoveAllTilesOType(TileID id)
    {
        Cell cell;
        Cell[,] gameBoard = gridBehaviour.Grid.GameBoard;
        int gameBoardWidth = gameBoard.GetLength(0);
        int gameBoardHeight = gameBoard.GetLength(1);
        for (int i = 0; i < gameBoardWidth; ++i)
        {
            for (int j = 0; j < gameBoardHeight; ++j)
            {
                cell = gameBoard[i, j];
                // Compares the ID values with Equals, not the TileID objects themselves.
                if (!cell.cellTile.IsEmpty() && cell.cellTile.TileOccupant.TileID.ID.Equals(id.ID))
                {
                    cell.cellTile.TileOccupant.MatchTile("Finish");
                }
            }
        }
    }

    public void RemoveAllTilesWithTag(TileTags tileTag)
    {
        Cell cell;
        Cell[,] gameBoard = gridBehaviour.Grid.GameBoard;
        int gameBoardWidth = gameBoard.GetLength(0);
        int gameBoardHeight = gameBoard.GetLength(1);
        for (int i = 0; i < gameBoardWidth; ++i)
        {
            for (int j = 0; j < gameBoardHeight; ++j)
            {
                cell = gameBoard[i, j];
                if (!cell.cellTile.IsEmpty() && ((MMMTile)cell.cellTile.TileOccupant).HasTag(tileTag))
                {
                    cell.cellTile.TileOccupant.MatchTile("Finish");
                }
            }
        }
    }

    /// <summary>
    /// Destroys any existing tile on the cell and creates a new one of the provided type.
    /// </summary>
    /// <param name="tileData"></param>
    /// <param name="coord"></param>
    public void ReplaceTile(MMMTileData tileData, GridCoordinate coord)
    {
        // coord must address a cell on the grid, because the result is used without a null check.
        var cell = gridBehaviour.Grid.GetCell(coord);
        MMMTileCreationMeta tileCreationMeta = new MMMTileCreationMeta();
        tileCreationMeta.Owner = null;
        tileCreationMeta.TileData = tileData;
        // The new tile has no owner and is requested before the old one is destroyed.
        var tile = mmmTileManager.RequestSpecificTile(cell.transform, tileCreationMeta);

        cell.DestroyTile();

        tile.transform.position = cell.transform.position;
        cell.AddTile(tile);
        cell.ChangeState(CellState.recieved);
    }

    /// <summary>
    /// Populates the grid based on tiles taken from a tilePattern.
    /// </summary>
    /// <param name="tilePattern"></param>
    public void PopulateGrid(MMMTilePattern tilePattern = null)
    {
        Cell cell;
        Cell[,] gameBoard = gridBehaviour.Grid.GameBoard;
        int gameBoardWidth = gameBoard.GetLength(0);
        int gameBoardHeight = gameBoard.GetLength(1);
        for (int i = 0; i < gameBoardWidth; ++i)
        {
            for (int j = 0; j < gameBoardHeight; ++j)
            {
                cell = gameBoard[i, j];
                // Cells that are not Normal are left untouched.
                if (cell.CellType == CellType.Normal)
                {
                    if (cell.HasTile())
                    {
                        // Any existing tile is destroyed first, so repopulating replaces every
                        // Normal cell's tile.
                        cell.DestroyTile();
                    }
                    int cellPatternX = (int)cell.Coords.x;
                    int cellPatternY = (int)cell.Coords.y;

                    Tile tile = null;
                    List<TileID> neighborTiles = new List<TileID>();
                    // A non-null pattern entry at this cell's coordinates wins; otherwise a tile
                    // is generated from the neighbours' IDs.
                    if (tilePattern != null && tilePattern[cellPatternX, cellPatternY] != null)
                    {
                        MMMTileCreationMeta tileCreationMeta = new MMMTileCreationMeta();
                        tileCreationMeta.Owner = null;
                        tileCreationMeta.TileData = tilePattern[cellPatternX, cellPatternY];
                        tile = mmmTileManager.RequestSpecificTile(cell.transform, tileCreationMeta);
                    }
                    else
                    {
                        // Collects up to six neighbour IDs. Because the loops fill columns in
                        // order, (x-1,y), (x,y-1) and (x-1,y-1) are already filled in this pass,
                        // while (x+1,y), (x,y+1) and (x+1,y+1) are read only when their CellTile
                        // is non-null. Example: at (0,0), only (1,0), (0,1) and (1,1) can
                        // contribute.
                        if (cellPatternX > 0 && gridBehaviour.Grid.GameBoard[cellPatternX - 1, cellPatternY].CellType == CellType.Normal)
                        {
                            neighborTiles.Add(gridBehaviour.Grid.GameBoard[cellPatternX - 1, cellPatternY].CellTile.TileID);
                        }
                        if (cellPatternY > 0 && gridBehaviour.Grid.GameBoard[cellPatternX, cellPatternY - 1].CellType == CellType.Normal)
                        {
                            neighborTiles.Add(gridBehaviour.Grid.GameBoard[cellPatternX, cellPatternY - 1].CellTile.TileID);
                        }
                        if (cellPatternX > 0 && cellPatternY > 0 && gridBehaviour.Grid.GameBoard[cellPatternX - 1, cellPatternY - 1].CellType == CellType.Normal)
                        {
                            neighborTiles.Add(gridBehaviour.Grid.GameBoard[cellPatternX - 1, cellPatternY - 1].CellTile.TileID);
                        }
                        if (cellPatternX < (gridBehaviour.Grid.Width - 1) && gridBehaviour.Grid.GameBoard[cellPatternX + 1, cellPatternY].CellTile != null && gridBehaviour.Grid.GameBoard[cellPatternX + 1, cellPatternY].CellType == CellType.Normal)
                        {
                            neighborTiles.Add(gridBehaviour.Grid.GameBoard[cellPatternX + 1, cellPatternY].CellTile.TileID);
                        }
                        if (cellPatternY < (gridBehaviour.Grid.Height - 1) && gridBehaviour.Grid.GameBoard[cellPatternX, cellPatternY + 1].CellTile != null && gridBehaviour.Grid.GameBoard[cellPatternX, cellPatternY + 1].CellType == CellType.Normal)
                        {
                            neighborTiles.Add(gridBehaviour.Grid.GameBoard[cellPatternX, cellPatternY + 1].CellTile.TileID);
                        }
                        if (cellPatternX < (gridBehaviour.Grid.Width - 1) && cellPatternY < (gridBehaviour.Grid.Height - 1) && gridBehaviour.Grid.GameBoard[cellPatternX + 1, cellPatternY + 1].CellTile != null && gridBehaviour.Grid.GameBoard[cellPatternX + 1, cellPatternY + 1].CellType == CellType.Normal)
                        {
                            neighborTiles.Add(gridBehaviour.Grid.GameBoard[cellPatternX + 1, cellPatternY + 1].CellTile.TileID);
                        }
                        // The list is not deduplicated, so two neighbours that share an ID add it
                        // twice.
                        tile = gridBehaviour.GenerateTile(cell.transform, neighborTiles.ToArray());
                    }
                    cell.AddTile(tile);
                    tile.transform.position = cell.transform.position;
                }
            }
        }
    }

    /// <summary>
    /// The corner options shift the cell's world position by half the grid spacing on both x and y
    /// before projecting. Example: spacing 1 moves TopRight by (0.5, 0.5). Any other enum value
    /// falls through to the centre.
    /// </summary>
    public Vector3 GetCellScreenLocation(GridCoordinate gridCoord, CellScreenPositionLocation screenPositionLocation = CellScreenPositionLocation.Center)
    {
        Cell cell = gridBehaviour.GetCell(gridCoord.x, gridCoord.y);
        Vector3 worldPosition = cell.transform.position;
        float spacing = gridBehaviour.Grid.Spacing;
        switch (screenPositionLocation)
        {
            case CellScreenPositionLocation.Center:
                return ScreenLocation(worldPosition);
            case CellScreenPositionLocation.BottomLeft:
                return ScreenLocation(worldPosition - new Vector3(spacing / 2, spacing / 2));
            case CellScreenPositionLocation.TopRight:
                return ScreenLocation(worldPosition + new Vector3(spacing / 2, spacing / 2));

        }
        return ScreenLocation(worldPosition);
    }

    public Vector3 ScreenLocation(Vector3 worldPosition)
    {
        // WorldToScreenPoint returns pixel x and y, with the distance from the camera in z.
        Vector3 ScreenLocation = gridCamera.WorldToScreenPoint(worldPosition);
        return ScreenLocation;
    }

    /// <summary>
    /// Run as a coroutine, it waits the given seconds of scaled time and then asks the grid to
    /// match.
    /// </summary>
    public IEnumerator MatchTilesAfter(float time)
    {
        yield return new WaitForSeconds(time);
        gridBehaviour.MatchTiles();
    }

    /// <summary>
    /// GridEvents and GridManipulation return the same GridBehaviour, viewed through different
    /// interfaces.
    /// </summary>
    public IGridEvents GridEvents
    {
        get
        {
            return gridBehaviour;
        }
    }

    public IGridManipulation GridManipulation
    {
        get
        {
            return gridBehaviour;
        }
    }

    public ITileTapMessaging TapTileMessaging
    {
        get
        {
            return tapTileMessaging;
        }
    }

    public CellDragHandler CellDragHandler
    {
        get
        {
            return cellDragHandler;
        }
    }
}
