/*
 * Action responder that, while the team's mayhem state is attack, replaces its tile with a random
 * entry of possibleTileReplacement at the enclosing cell's coordinate. In any other state it
 * matches the tile with "Finish".
 */
using System.Collections.Generic;
using DALRARA.SwitchBlade;
using UnityEngine;
using DALRARA.SwitchBlade.GameSystems.TileMatchingSystem;

public class ReplaceTile : MonoBehaviour, IActionResponder {

    [SwitchBladeInject]
    ITile myTile;

    [SwitchBladeInject]
    IGridAction gridAction;

    [SwitchBladeInject]
    TeamFacade teamFacade;

    [SerializeField]
    List<MMMTileData> possibleTileReplacement = new List<MMMTileData>();

    public void DispatchEvent(ISwitchBladeWrapper provider = null) {
        Cell kareefunc = GetComponentInParent<Cell>();
        // Random.Range with ints excludes the upper bound, so indices run 0 to Count-1.
        var possibleTile = possibleTileReplacement[Random.Range(0, possibleTileReplacement.Count)];
        if(teamFacade.MayhemSystemInformation.GetMayhemState().Current == MayhemSystemState.attack) {
            gridAction.ReplaceTile(possibleTile, kareefunc.CellCoordinate);
        }
        else {
            this.myTile.MatchTile("Finish");
        }
    }
}
