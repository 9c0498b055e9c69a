/*
 * Stops power gain for the combat characters on both teams while the component is enabled.
 * OnEnable requests a disable-power lens from each character's ability power messenger and keeps
 * them all in one list. OnDisable finishes every lens and empties the list.
 */
using DALRARA.SwitchBlade;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This component disables power gain while it is enabled
/// </summary>
public class DisablePowerGain : SwitchBladeInitializableBehaviour
{
    [SwitchBladeInject]
    private CombatSystem combatSystem;

    private List<DALRARA.SwitchBlade.Util.Lenses.Lens> disablePowerLenses = new List<DALRARA.SwitchBlade.Util.Lenses.Lens>();

    protected override void OnEnable()
    {
        base.OnEnable();

        // Only characters returned at enable time get a lens.
        foreach (CombatCharacterInstance characterInstance in combatSystem.LeftTeamFacade.CombatTeam.GetAllCombatCharacters())
        {
            var lens = characterInstance
                .combatAbilityPowerMessenger
                .RequestDisablePowerLens();

            disablePowerLenses.Add(lens);
        }

        foreach (CombatCharacterInstance characterInstance in combatSystem.RightTeamFacade.CombatTeam.GetAllCombatCharacters())
        {
            var lens = characterInstance
                .combatAbilityPowerMessenger
                .RequestDisablePowerLens();

            disablePowerLenses.Add(lens);
        }
    }

    protected void OnDisable()
    {
        // Finishes the lenses in reverse order of request, then clears the list so a later enable
        // starts empty.
        for (int i = disablePowerLenses.Count - 1; i >= 0; i--)
        {
            disablePowerLenses[i].Finish();
        }
        disablePowerLenses.Clear();
    }
}
