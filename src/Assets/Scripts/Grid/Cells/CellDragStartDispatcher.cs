/*
 * Dispatches when a cell drag starts at targetCellCoordinate or, with inverse set, when it starts
 * at any other cell. The pickup handler is added in InitializedThenEnabled and removed in
 * OnDisable.
 */
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.GameSystems.TileMatchingSystem;
using UnityEngine;
using UnityEngine.EventSystems;

public class CellDragStartDispatcher : BaseDispatcher
{
    [SwitchBladeInject]
    private IGridInfo gridInfo;

    [SerializeField]
    private GridCoordinate targetCellCoordinate;

    [SerializeField]
    private bool inverse;

    protected override void Initialized()
    {
        if (isActiveAndEnabled)
        {
            InitializedThenEnabled();
        }
    }

    protected override void InitializedThenEnabled()
    {
        gridInfo.CellDragHandler.CellPickedUpHandler += CellDragHandler_CellPickedUpHandler;
    }

    private void OnDisable()
    {
        gridInfo.CellDragHandler.CellPickedUpHandler -= CellDragHandler_CellPickedUpHandler;
    }

    private void CellDragHandler_CellPickedUpHandler(CellTouchInfo touchInfo)
    {
        // For a given pickup only one of the two branches can match, so each pickup dispatches at
        // most once.
        if (!inverse && touchInfo.DragStart.CellCoordinate == targetCellCoordinate)
        {
            Dispatch();
        }
        else if (inverse && touchInfo.DragStart.CellCoordinate != targetCellCoordinate)
        {
            Dispatch();
        }
    }
}
