/*
 * Shows a localized status label over combat characters. OnActionDisplayStatusEffect handles an
 * action event by choosing, from the serialized StatBagType, the injected team's current
 * character, the targeter's target, or both. It then asks each chosen character's health number
 * manager to display the status with the configured size and color. DisplayStatusEffectSegment
 * does the same for one given character as an instant queue segment, always with size 1 and white.
 */
using DALRARA.SwitchBlade;
using UnityEngine;
using Zenject;

public class OnActionDisplayStatusEffect : MonoBehaviour, IActionResponder
{
    [SerializeField]
    private StatBagType target;

    [SerializeField]
    private string statusLocalizedId;

    [SwitchBladeInject]
    private ICombatTeam combatTeam;

    [SwitchBladeInject]
    private ICharacterControllerTargeter targeter;

    [SerializeField]
    private float size = 1;

    [SerializeField]
    private Color color = Color.white;

    public void DispatchEvent(ISwitchBladeWrapper provider = null)
    {
        CharacterController current = combatTeam.CurrentCharacterSystem;
        CharacterController opponent = targeter.Target;

        // Team targets show on the same single character as the matching fighter target.
        // EntireEncounter shows on the opponent first, then on the current character, and any
        // other value shows nothing.
        switch(target)
        {
            case StatBagType.CurrentFighter:
            case StatBagType.CurrentTeam:
                current.healthNumberManager.DisplayStatus(statusLocalizedId, current, size, color);
                break;
            case StatBagType.OpposingFighter:
            case StatBagType.OpposingTeam:
                opponent.healthNumberManager.DisplayStatus(statusLocalizedId, opponent, size, color);
                break;
            case StatBagType.EntireEncounter:
                opponent.healthNumberManager.DisplayStatus(statusLocalizedId, opponent, size, color);
                current.healthNumberManager.DisplayStatus(statusLocalizedId, current, size, color);
                break;
        }
    }
}

public class DisplayStatusEffectSegment : InstantSegment
{
    private CharacterController characterSystem;
    private string statusLocalizedId;

    public DisplayStatusEffectSegment(string statusLocalizedId, CharacterController characterSystem,
        QueueSegmentInfo queueSegmentInfo) : base(queueSegmentInfo)
    {
        this.statusLocalizedId = statusLocalizedId;
        this.characterSystem = characterSystem;
    }

    public override string SegmentName
    {
        get
        {
            return "Display Status Effect: " + statusLocalizedId;
        }
    }

    public override void Run()
    {
        characterSystem.healthNumberManager.DisplayStatus(statusLocalizedId, characterSystem, 1f, Color.white);
    }
}
