/*
 * On dispatch, deals red damage to the right team's current character equal to a share of its
 * maximum health.
 */
using UnityEngine;
using DALRARA.SwitchBlade;

public class EnvironmentFireResponder : SwitchBladeInitializableBehaviour, IActionResponder {
    [SerializeField] private string animationTriggerName;
    [SerializeField] private float healthPercentageDamage = 0.2f;
    [SwitchBladeInject] private CombatSystem combatSystem;

    public void DispatchEvent(ISwitchBladeWrapper provider = null) {
        var rightChar = combatSystem.RightTeamFacade.CombatTeam.CurrentCombatCharacter;
        var rightController = combatSystem.RightTeamFacade.CombatTeam.CurrentCharacterSystem;
        // For example, MaxHealth 250 at 0.2 gives 50, and 0.2 of 123 is 24.6, which rounds up to
        // 25.
        var damageAmount = rightChar.MaxHealth * healthPercentageDamage;
        rightController.TakeDamage(DamageType.Red, Mathf.CeilToInt(damageAmount), 1);
    }
}
