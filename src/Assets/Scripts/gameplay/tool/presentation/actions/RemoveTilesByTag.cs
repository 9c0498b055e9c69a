/*
 * When dispatched, asks the injected grid action to remove every tile carrying the configured tile
 * tag.
 */
using DALRARA.SwitchBlade;
using UnityEngine;
using DALRARA.SwitchBlade.GameSystems.TileMatchingSystem;

public class RemoveTilesByTag : SwitchBladeInitializableBehaviour, IActionResponder
{
    [SwitchBladeInject]
    IGridAction gridAction;

    [SerializeField]
    TileTags tileTag;

	public void DispatchEvent (ISwitchBladeWrapper provider = null) {
        gridAction.RemoveAllTilesWithTag(this.tileTag);
	}
}
