/*
 * When dispatched, fills the current character's attack queue up to its max attack stat with new
 * attacks of one damage type.
 */
using UnityEngine;
using DALRARA.SwitchBlade;
public class OnActionMaximizeCombo : MonoBehaviour, IActionResponder {
    [SerializeField] DamageType damageType = DamageType.Purple;
    [SerializeField] int minMatchPerAddedAttack = 3;
    [SerializeField] int maxMatchPerAddedAttack = 5;
    [SwitchBladeInject] private ICombatTeam combatTeam;

    public void DispatchEvent(ISwitchBladeWrapper provider = null)
    {
        var currentAttacks = combatTeam.CurrentCharacterSystem.AttackRhythmSystem.AttacksInQueue.Current;
        var maxAttacks = combatTeam.CurrentCombatCharacter.Stats.GetStat(CharacterStatType.MaxAttackStat).TotalStatValue;
        // For example, a max of 5 with 2 queued adds 3 attacks, while a full queue adds none.
        var numberOfAttacksToAdd = maxAttacks - currentAttacks;
        if (numberOfAttacksToAdd > 0) {
            for (int i = 0; i < numberOfAttacksToAdd; ++i) {
                // Unity's integer Random.Range excludes its upper bound, which is why 1 is added;
                // with 3 and 5, each attack gets 3, 4 or 5 matches.
                var matches = Random.Range(minMatchPerAddedAttack, maxMatchPerAddedAttack + 1);
                var attackInstance = new Attack(damageType, matches);
                combatTeam.CurrentCharacterSystem.AttackRhythmSystem.AddAttack(attackInstance);
            }
        }
    }
    
}
