/*
 * Calls Dispatch whenever the current combat character changes on a team whose type matches the
 * serialized TeamType. When RequireSpecificCharacter is set, it dispatches only for the character
 * with SpecificCharacter's BaseID. OnEnable subscribes a per-side handler to each matching team's
 * observable current character. Each handler reads the new Current value and passes it to the
 * shared filter, and OnDisable unsubscribes the same handlers. If both teams match, both are
 * watched.
 */
using DALRARA.SwitchBlade;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// This component triggers a dispatcher when characters switch
/// </summary>
public class CharacterSwitchDispatcher : BaseDispatcher
{
    [SwitchBladeInject]
    private CombatSystem combatSystem;

    [SerializeField]
    private TeamType TeamType;

    [SerializeField]
    private bool RequireSpecificCharacter = false;

    [SerializeField]
    private CharacterBaseScriptable SpecificCharacter;

    /// <summary>
    /// These are cached in OnEnable so each handler reads the current character from the team it
    /// was subscribed to.
    /// </summary>
    private ICombatTeam rightTeam;
    private ICombatTeam leftTeam;

    protected override void OnEnable()
    {
        rightTeam = combatSystem.RightTeamFacade.CombatTeam;
        if (rightTeam.TeamType == TeamType)
        {
            rightTeam.ObservableCurrentCombatCharacterInstance.OnValueChanged += RightCombatCharacterSwitched;
        }

        leftTeam = combatSystem.LeftTeamFacade.CombatTeam;
        if (leftTeam.TeamType == TeamType)
        {
            leftTeam.ObservableCurrentCombatCharacterInstance.OnValueChanged += LeftCombatCharacterSwitched;
        }
    }

    private void RightCombatCharacterSwitched()
    {
        CombatCharacterSwitched(rightTeam.ObservableCurrentCombatCharacterInstance.Current);
    }

    private void LeftCombatCharacterSwitched()
    {
        CombatCharacterSwitched(leftTeam.ObservableCurrentCombatCharacterInstance.Current);
    }

    private void CombatCharacterSwitched(CombatCharacterInstance combatCharacterInstance)
    {
        // Example: with RequireSpecificCharacter set, switching to a character whose BaseID
        // differs from SpecificCharacter.BaseID is ignored. With the flag cleared, every switch
        // dispatches.
        if (RequireSpecificCharacter)
        {
            if (combatCharacterInstance.Representation.CharacterBase.BaseID == SpecificCharacter.BaseID)
            {
                Dispatch();
            }
        }
        else
        {
            Dispatch();
        }
    }

    private void OnDisable()
    {
        // The locals shadow the cached fields and re-read the teams from the combat system. A
        // handler is removed only from the team the facade returns at disable time.
        ICombatTeam rightTeam = combatSystem.RightTeamFacade.CombatTeam;
        if (rightTeam.TeamType == TeamType)
        {
            rightTeam.ObservableCurrentCombatCharacterInstance.OnValueChanged -= RightCombatCharacterSwitched;
        }

        ICombatTeam leftTeam = combatSystem.LeftTeamFacade.CombatTeam;
        if (leftTeam.TeamType == TeamType)
        {
            leftTeam.ObservableCurrentCombatCharacterInstance.OnValueChanged -= LeftCombatCharacterSwitched;
        }
    }
}
