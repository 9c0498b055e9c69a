/*
 * When dispatched, asks the grid's cell drag handler to end all touches, which cancels any drag in
 * progress.
 */
using UnityEngine;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.GameSystems.TileMatchingSystem;

public class OnActionCancelGridTouch : SwitchBladeInitializableBehaviour, IActionResponder {
    [SwitchBladeInject] IGridInfo gridInfo;

    public void DispatchEvent(ISwitchBladeWrapper provider = null)
    {
        gridInfo.CellDragHandler.EndAllTouches();
    }
}
