/*
 * When dispatched, repopulates the grid from the tile pattern's data through the injected grid
 * action.
 */
using UnityEngine;
using DALRARA.SwitchBlade;

public class OnActionReplaceBoard : SwitchBladeInitializableBehaviour, IActionResponder {
    [SwitchBladeInject]IGridAction gridAction;
    [SerializeField]MMMGridTilePattern gridTilePattern;
    
    public void DispatchEvent(ISwitchBladeWrapper provider = null) {
        gridAction.PopulateGrid(gridTilePattern.data);
    }
}
