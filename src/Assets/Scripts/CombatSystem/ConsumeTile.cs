/*
 * When dispatched, tells its injected tile to match itself, passing the string "Finish" to
 * MatchTile.
 */
using DALRARA.SwitchBlade;
using UnityEngine;
using DALRARA.SwitchBlade.GameSystems.TileMatchingSystem;

public class ConsumeTile: MonoBehaviour, IActionResponder {

    [SwitchBladeInject]
    ITile myTile;

    public void DispatchEvent(ISwitchBladeWrapper provider = null) {
        this.myTile.MatchTile("Finish");
    }
}
