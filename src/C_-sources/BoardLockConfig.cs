/*
 * Locks the grid cells in gridCellPattern while the component is enabled. The lock is held as a
 * Lens and is ended by finishing that Lens on disable.
 */
using UnityEngine;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.GameSystems.TileMatchingSystem;
using DALRARA.SwitchBlade.Util.Lenses;

public class BoardLockConfig : SwitchBladeInitializableBehaviour {
    [SwitchBladeInject]IGridAction gridAction;
    [SerializeField]GridCellPattern gridCellPattern;

    private Lens lens;
    protected override void OnEnable() {
        // Any earlier lock is ended before a new one is taken.
        if(lens != null && lens.IsFinished == false) {
            lens.Finish();
        }
        lens = gridAction.GridManipulation.LockGrid(gridCellPattern);
    }

    public void OnDisable() {
        if(lens != null && lens.IsFinished == false) {
            lens.Finish();
        }
    }
}
