/*
 * Base class for components that adjust one float stat. Two serialized choices pick the stat bag
 * (current fighter, its team, the whole encounter, the opposing fighter or the opposing team) and
 * the stat inside it. GetRelevantStat resolves both choices against the injected combat objects at
 * call time, and subclasses decide how the returned stat is modified.
 */
using UnityEngine;
using DALRARA.SwitchBlade.Util.Lenses;
using DALRARA.SwitchBlade;

public abstract class FloatStatBehaviour : MonoBehaviour {
    [SerializeField] private StatBagType target;
    [SerializeField] private StatType statType;
    [SwitchBladeInject]private ICombatTeam combatTeam;
    [SwitchBladeInject]private CombatSystem CombatSystem;
    [SwitchBladeInject]private ICharacterControllerTargeter targeter;

    /// <summary>
    /// Reads the current fighter or target each time it is called, so the bag follows whoever is
    /// current at that moment.
    /// </summary>
    protected Stat<float, float> GetRelevantStat() {
        StatBag relevantStatBag;
        switch(target) {
            case StatBagType.CurrentFighter:
                relevantStatBag = combatTeam.CurrentCombatCharacter.StatBag;
                break;
            case StatBagType.CurrentTeam:
                relevantStatBag = combatTeam.StatBag;
                break;
            case StatBagType.EntireEncounter:
                relevantStatBag = CombatSystem.StatBag;
                break;
            case StatBagType.OpposingFighter:
                relevantStatBag = targeter.Target.CombatCharacterInstance.StatBag;
                break;
            // OpposingTeam and any unlisted value fall back to the targeter's team bag.
            case StatBagType.OpposingTeam:
            default:
                relevantStatBag = targeter.TargetTeamFacade.CombatTeam.StatBag;
                break;
        }
        Stat<float, float> relevantStat;
        switch(statType) {
            case StatType.DamageDealtDistortion:
                relevantStat = relevantStatBag.DamageDealtDistortion;
                break;
            case StatType.DazeChance:
                relevantStat = relevantStatBag.DazeChance;
                break;
            case StatType.DamageTakenDistortion:
                relevantStat = relevantStatBag.DamageTakenDistortion;
                break;
            case StatType.ComboLimitDistortion:
                relevantStat = relevantStatBag.ComboLimitDistortion;
                break;
            case StatType.CharacterScale:
                relevantStat = relevantStatBag.CharacterScale;
                break;
            // DodgeChance is also the fallback for any value outside the enum.
            case StatType.DodgeChance:
            default:
                relevantStat = relevantStatBag.DodgeChance;
                break;
        }

        return relevantStat;
    }

    /// <summary>
    /// Unity stores enum fields by their numeric value, so reordering these members changes what
    /// existing configurations select.
    /// </summary>
    public enum StatType {
        DamageDealtDistortion,
        DamageTakenDistortion,
        DazeChance,
        ComboLimitDistortion,
        DodgeChance,
        CharacterScale
    }
}
