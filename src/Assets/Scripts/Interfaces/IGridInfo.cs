/*
 * Read access to grid events, tap messaging and the drag handler, plus cell screen positions.
 * GetCellScreenLocation uses the cell centre when no position location is given.
 */
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.GameSystems.TileMatchingSystem;
using UnityEngine;

public interface IGridInfo
{
    IGridEvents GridEvents { get; }
    ITileTapMessaging TapTileMessaging { get; }
    CellDragHandler CellDragHandler { get; }

    Vector3 GetCellScreenLocation(GridCoordinate gridCoord, CellScreenPositionLocation screenPositionLocation= CellScreenPositionLocation.Center);
}
