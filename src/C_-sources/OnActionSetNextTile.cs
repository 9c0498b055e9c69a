/*
 * When dispatched, forces the tile manager's next tile to be the configured tile data, owned by
 * the left team's current character.
 */
using UnityEngine;
using DALRARA.SwitchBlade;

public class OnActionSetNextTile : MonoBehaviour, IActionResponder {
    [SwitchBladeInject] private MMMTileManager tileManager;
    [SwitchBladeInject] private CombatSystem combatSystem;
    [SerializeField] private MMMTileData tile;

    public void DispatchEvent(ISwitchBladeWrapper provider = null) {
        var owner = combatSystem.LeftTeamFacade.CombatTeam.CurrentCharacterSystem;
        // Owner and TileData are the only fields set on the creation meta.
        MMMTileCreationMeta tileMeta = new MMMTileCreationMeta();
        tileMeta.Owner = owner;
        tileMeta.TileData = tile;
        tileManager.ForceNextTile(tileMeta);
    }
}
