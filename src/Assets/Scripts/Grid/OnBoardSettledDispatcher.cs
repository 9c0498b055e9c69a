/*
 * Follows the same one-shot promise pattern as OnBoardDragEndDispatcher, but on grid events.
 * SETTLED waits for BoardSettled and UNSETTLED waits for BoardMoved, and then every injected
 * responder is notified in list order.
 */
using System.Collections.Generic;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.GameSystems.TileMatchingSystem;
using DALRARA.SwitchBlade.Util.Promise;
using UnityEngine;

public class OnBoardSettledDispatcher : SwitchBladeInitializableBehaviour
{

    [SwitchBladeInject]
    private IGridInfo gridInfo;

    [SwitchBladeInject]
    private List<IActionResponder> responders;

    private IPromise gridPromise;

    enum BoardSettledStates
    {
        SETTLED, UNSETTLED,
    }

    [SerializeField]
    private BoardSettledStates state;

    protected override void Initialized()
    {
        if (isActiveAndEnabled)
        {
            InitializedThenEnabled();
        }
    }

    protected override void InitializedThenEnabled()
    {
        if (gridPromise == null)
        {
            switch (state)
            {
                case BoardSettledStates.SETTLED:
                    gridPromise = gridInfo.GridEvents.BoardSettled();
                    break;
                case BoardSettledStates.UNSETTLED:
                    gridPromise = gridInfo.GridEvents.BoardMoved();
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
        // Cleared before notifying, so a later InitializedThenEnabled run can request a fresh
        // promise.
        gridPromise = null;

        for (int i = 0; i < responders.Count; i++)
        {
            responders[i].DispatchEvent();
        }
    }
}
