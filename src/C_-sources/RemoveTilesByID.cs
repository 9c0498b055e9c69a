/*
 * When dispatched, asks the injected grid action to remove all tiles of the configured TileID.
 */
using UnityEngine;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.GameSystems.TileMatchingSystem;

public class RemoveTilesByID : SwitchBladeInitializableBehaviour, IActionResponder {
    [SwitchBladeInject]IGridAction gridAction;
    [SerializeField]TileID tileID;
    public void DispatchEvent(ISwitchBladeWrapper provider = null) {
        gridAction.RemoveAllTilesOType(tileID);
    }
}
