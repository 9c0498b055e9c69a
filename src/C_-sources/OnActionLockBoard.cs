/*
 * When dispatched, locks the grid cells matching gridCellPattern through the injected grid action;
 * this component keeps no handle to the lock.
 */
using UnityEngine;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.GameSystems.TileMatchingSystem;

public class OnActionLockBoard : SwitchBladeInitializableBehaviour, IActionResponder {
    [SwitchBladeInject]IGridAction gridAction;
    [SerializeField]GridCellPattern gridCellPattern;
    
    public void DispatchEvent(ISwitchBladeWrapper provider = null) {
        gridAction.GridManipulation.LockGrid(gridCellPattern);
    }
}
