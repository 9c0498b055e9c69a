/*
 * Shows one visual status effect while enabled. OnEnable picks a visual status bag by
 * effectBagType (current fighter, its team, the encounter, the opposing fighter or the opposing
 * team) and checks out a lens for statusEffect. OnDisable flushes that lens.
 */
using UnityEngine;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util.Lenses;

public class StatusEffectVisualConfig : MonoBehaviour {
    private Lens statusLens;
    [SerializeField] private StatusEffectVisualType statusEffect;
    [SerializeField] private StatusEffectBagType effectBagType;
    [SwitchBladeInject]private ICombatTeam combatTeam;
    [SwitchBladeInject]private CombatSystem CombatSystem;
    [SwitchBladeInject]private ICharacterControllerTargeter targeter;

    protected void OnEnable() {
        statusLens = GenerateLens();
    }

    void OnDisable() {
        LensUtilities.FlushLens(ref statusLens);
    }

    /// <summary>
    /// The bag is resolved at enable time, so a later change of current fighter or target does not
    /// move the effect.
    /// </summary>
    private Lens GenerateLens() {
        VisualStatusEffectBag relevantBag;
        switch(effectBagType) {
            case StatusEffectBagType.CurrentFighter:
                relevantBag = combatTeam.CurrentCombatCharacter.VisualStatusEffectBag;
                break;
            case StatusEffectBagType.CurrentTeam:
                relevantBag = combatTeam.VisualStatusEffectBag;
                break;
            case StatusEffectBagType.EntireEncounter:
                relevantBag = CombatSystem.GlobalVisualStatusEffectBag;
                break;
            case StatusEffectBagType.OpposingFighter:
                relevantBag = targeter.Target.CombatCharacterInstance.VisualStatusEffectBag;
                break;
            // OpposingTeam and any unlisted value fall back to the targeter's team bag.
            case StatusEffectBagType.OpposingTeam:
            default:
                relevantBag = targeter.TargetTeamFacade.CombatTeam.VisualStatusEffectBag;
                break;
        }

        return relevantBag.CheckOutStatusLens(statusEffect);
    }
}
