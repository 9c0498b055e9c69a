/*
 * While enabled, holds a lens from the tile manager that denies mayhem tile spawns; finishing the
 * lens on disable lifts the denial.
 */
using UnityEngine;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util.Lenses;

public class DisableMayhemTileSpawn : SwitchBladeInitializableBehaviour {
    [SwitchBladeInject] MMMTileManager tileManager;
    [SerializeField] bool RemoveMayhemTiles;

    /// <summary>
    /// Starts as a fresh Lens, so OnEnable and OnDisable can check it without a null test.
    /// </summary>
    Lens denyMayhemTileLens = new Lens();

    protected override void OnEnable() {
        base.OnEnable();
        if(denyMayhemTileLens.IsFinished == false) {
            denyMayhemTileLens.Finish();
        }
        denyMayhemTileLens = tileManager.DenyMayhemTilesLens();
    }

    void OnDisable() {
        if(denyMayhemTileLens.IsFinished == false) {
            denyMayhemTileLens.Finish();
        }
    }
}
