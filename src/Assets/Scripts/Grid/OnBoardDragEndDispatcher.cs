/*
 * Waits on a promise from the grid's cell drag handler: touch started when state is DRAGGING,
 * touch done when it is NOTDRAGGING. Once that promise completes, every injected responder is
 * notified in list order. The wait is one-shot: DoDispatch clears gridPromise, and a new promise
 * is requested only on a later InitializedThenEnabled run.
 */
using System.Collections.Generic;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.GameSystems.TileMatchingSystem;
using DALRARA.SwitchBlade.Util.Promise;
using UnityEngine;

public class OnBoardDragEndDispatcher : SwitchBladeInitializableBehaviour
{

    [SwitchBladeInject]
    private IGridInfo gridInfo;

    [SwitchBladeInject]
    private List<IActionResponder> responders;

    private IPromise gridPromise;

    enum BoardDragStates
    {
        DRAGGING, NOTDRAGGING,
    }

    [SerializeField]
    private BoardDragStates state = BoardDragStates.NOTDRAGGING;

    protected override void Initialized()
    {
        if (isActiveAndEnabled)
        {
            InitializedThenEnabled();
        }
    }

    protected override void InitializedThenEnabled()
    {
        // Skips a new request while one is still pending, so enabling again before completion does
        // not attach a second callback.
        if (gridPromise == null)
        {
            switch (state)
            {
                case BoardDragStates.DRAGGING:
                    gridPromise = gridInfo.CellDragHandler.RequestTouchStartedPromise();
                    break;
                case BoardDragStates.NOTDRAGGING:
                    gridPromise = gridInfo.CellDragHandler.RequestTouchDonePromise();
                    break;
            }

            gridPromise.Always(() =>
            {
                DoDispatch();
            });
        }
    }

    private void DoDispatch()
    {
        gridPromise = null;

        for (int i = 0; i < responders.Count; i++)
        {
            responders[i].DispatchEvent();
        }
    }
}
