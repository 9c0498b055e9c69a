/*
 * While enabled, gives each combat character on a side whose team type matches TeamType a
 * lowest-health lens set to MinimumHealth. Disable finishes the lenses and clears the list.
 */
using UnityEngine;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util.Lenses;
using System.Collections.Generic;

public class SetMinimumHealthForTeamConfig : SwitchBladeInitializableBehaviour {
    [SerializeField] private int MinimumHealth;
    [SerializeField] private TeamType TeamType;
    [SwitchBladeInject]private CombatSystem CombatSystem;

    private List<MutableLens<int>> minimumHealthLens = new List<MutableLens<int>>();

    protected override void OnEnable() {
        base.OnEnable();
        // Sides are checked separately, so matching types on both teams cover both teams.
        if(CombatSystem.LeftTeamFacade.CombatTeam.TeamType == TeamType) {
            foreach(var charOnTeam in CombatSystem.LeftTeamFacade.CombatTeam.GetAllCombatCharacters()) {
                // All lenses go into one list, so each is finished once on disable and the list
                // starts empty for the next enable.
                minimumHealthLens.Add(charOnTeam.RequestLowestHealthLens(MinimumHealth));
            }
        }
        if(CombatSystem.RightTeamFacade.CombatTeam.TeamType == TeamType) {
            foreach(var charOnTeam in CombatSystem.RightTeamFacade.CombatTeam.GetAllCombatCharacters()) {
                minimumHealthLens.Add(charOnTeam.RequestLowestHealthLens(MinimumHealth));
            }
        }
    }

    void OnDisable() {
        foreach(var lens in minimumHealthLens) {
            lens.Finish();
        }
        minimumHealthLens.Clear();
    }
}
