/*
 * On an action event, damages the current character of each team whose type matches TeamType by a
 * fraction of that character's max health, rounded up.
 */
using DALRARA.SwitchBlade;
using UnityEngine;

/// <summary>
/// Damage a character
/// </summary>
public class OnActionDamageCharacter : MonoBehaviour, IActionResponder
{
    [SwitchBladeInject]
    private CombatSystem combatSystem;

    [SerializeField]
    private TeamType TeamType;

    [SerializeField]
    private float healthPercentageDamage = 0.2f;

    public void DispatchEvent(ISwitchBladeWrapper provider = null)
    {
        var rightTeam = combatSystem.RightTeamFacade.CombatTeam;
        if (rightTeam.TeamType == TeamType)
        {
            var character = rightTeam.CurrentCombatCharacter;
            // Example: with MaxHealth 96 and the default 0.2, 96 × 0.2 gives 19.2, and CeilToInt
            // deals 20.
            float tempValue = character.MaxHealth * healthPercentageDamage;
            character.DamageCharacter(Mathf.CeilToInt(tempValue));
        }

        var leftTeam = combatSystem.LeftTeamFacade.CombatTeam;
        if (leftTeam.TeamType == TeamType)
        {
            var character = leftTeam.CurrentCombatCharacter;
            float tempValue = character.MaxHealth * healthPercentageDamage;
            character.DamageCharacter(Mathf.CeilToInt(tempValue));
        }
    }
}
