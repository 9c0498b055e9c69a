/*
 * Action responder that, when dispatched, either swaps its tile for a random replacement or
 * matches it with "Finish". The swap happens only while the team's mayhem state is attack and a
 * random roll falls under tileReplacementChance, at the coordinate of the Cell found on this
 * object or its parents. Every other dispatch matches the tile.
 */
using System.Collections.Generic;
using DALRARA.SwitchBlade;
using UnityEngine;
using DALRARA.SwitchBlade.GameSystems.TileMatchingSystem;

public class EggTile : MonoBehaviour, IActionResponder {

    [SwitchBladeInject]
    ITile myTile;

    [SwitchBladeInject]
    IGridAction gridAction;

    [SwitchBladeInject]
    TeamFacade teamFacade;

    [SerializeField]
    List<MMMTileData> possibleTileReplacement = new List<MMMTileData>();
    [SerializeField]
    float tileReplacementChance = 0.2f;

    public void DispatchEvent(ISwitchBladeWrapper provider = null) {
        Cell kareefunc = GetComponentInParent<Cell>();

        // The replacement is drawn before the state check, so the list must hold at least one
        // entry even on dispatches that end up matching the tile.
        var possibleTile = possibleTileReplacement[Random.Range(0, possibleTileReplacement.Count)];

        if (teamFacade.MayhemSystemInformation.GetMayhemState().Current == MayhemSystemState.attack && Random.Range(0f, 1f) < this.tileReplacementChance) {
            gridAction.ReplaceTile(possibleTile, kareefunc.CellCoordinate);
        }
        else {
            this.myTile.MatchTile("Finish");
        }
    }
}
