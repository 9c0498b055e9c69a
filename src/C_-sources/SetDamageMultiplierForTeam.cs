/*
 * While enabled, applies damageMultiplier to every character controller on each side whose team
 * type matches TeamType. The lenses are kept so that disable can finish them all and clear the
 * list.
 */
using UnityEngine;
using DALRARA.SwitchBlade;
using System.Collections.Generic;

public class SetDamageMultiplierForTeam : SwitchBladeInitializableBehaviour {
    [SerializeField] private float damageMultiplier;
    [SerializeField] private TeamType TeamType;
    [SwitchBladeInject]private CombatSystem CombatSystem;

    private List<CharacterController.DamageMultiplierLens> damageMultiplierLens = new List<CharacterController.DamageMultiplierLens>();

    protected override void OnEnable() {
        base.OnEnable();
        // Each side is checked on its own, so if both teams share the type, both get the
        // multiplier.
        if(CombatSystem.LeftTeamFacade.CombatTeam.TeamType == TeamType) {
            foreach(var charOnTeam in CombatSystem.LeftTeamFacade.CombatTeam.GetAllCharacterControllers()) {
                // Only characters present at enable time are covered.
                damageMultiplierLens.Add(charOnTeam.RequestDamageMultiplierLens(damageMultiplier));
            }
        }
        if(CombatSystem.RightTeamFacade.CombatTeam.TeamType == TeamType) {
            foreach(var charOnTeam in CombatSystem.RightTeamFacade.CombatTeam.GetAllCharacterControllers()) {
                damageMultiplierLens.Add(charOnTeam.RequestDamageMultiplierLens(damageMultiplier));
            }
        }
    }

    void OnDisable() {
        foreach(var lens in damageMultiplierLens) {
            lens.Finish();
        }
        damageMultiplierLens.Clear();
    }
}
