/*
 * Dispatches when a drag on the grid ends on a configured target cell, or, with inverse set, when
 * it ends anywhere else. It listens to the grid's cell-dropped event while enabled and can require
 * that the drag started on a given cell. Forced drag ends are ignored unless allowSystemDragEnd is
 * set.
 */
using DALRARA.SwitchBlade.GameSystems.TileMatchingSystem;
using DALRARA.SwitchBlade;
using UnityEngine;

public class CellDragEndDispatcher: BaseDispatcher {

    [SwitchBladeInject]
    IGridInfo gridInfo;

    [SerializeField]
    GridCoordinate targetCellCoordinate;
    [SerializeField]
    bool requireStartingCoordinate;
    [SerializeField]
    GridCoordinate startingCellCoordinate;
    [SerializeField]
    bool inverse;

    [SerializeField]
    bool allowSystemDragEnd;

    protected override void Initialized()
    {
        if (this.isActiveAndEnabled) this.InitializedThenEnabled();
    }

    protected override void InitializedThenEnabled() {
        gridInfo.CellDragHandler.CellDroppedHandler += this.CellDragHandler_CellDroppedHandler;
    }

    private void OnDisable() {
        gridInfo.CellDragHandler.CellDroppedHandler -= this.CellDragHandler_CellDroppedHandler;
    }

    void CellDragHandler_CellDroppedHandler(CellTouchInfo touchInfo, CellDroppedReason cellDroppedReason) {
        // This filter runs before inverse is applied, so a drag starting on another cell never
        // dispatches in either mode.
        if (this.requireStartingCoordinate) {
            if(touchInfo.DragStart.CellCoordinate != this.startingCellCoordinate) {
                return;
            }
        }

        if (allowSystemDragEnd == false && cellDroppedReason == CellDroppedReason.ForcedEnd) {
            return;
        }

        if (inverse == false && CheckCondition(touchInfo)) {
            this.Dispatch();
        }
        else if (inverse == true && !CheckCondition(touchInfo)) {
            this.Dispatch();
        }
    }

    private bool CheckCondition(CellTouchInfo touchInfo) {
        // A drop with no current cell never matches, so in inverse mode it dispatches.
        if(touchInfo.CurrentCell == null) {
            return false;
        }

        if (touchInfo.CurrentCell.CellCoordinate == this.targetCellCoordinate) {
            // When a starting cell is required, the handler has already checked it before this
            // point.
            if (this.requireStartingCoordinate) {
                if(touchInfo.DragStart.CellCoordinate == this.startingCellCoordinate) {
                    return true;
                }
            }
            else {
                return true;
            }
        }

        return false;
    }
}
