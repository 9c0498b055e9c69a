/*
 * Keeps the Spine draw layers of both teams in order. The active team sits on a higher base layer,
 * and within each team the current fighter is on the base layer while the others sit one above it.
 * Layers are recomputed whenever either team's current character changes or the turn manager
 * switches the active team.
 */
using DALRARA.SwitchBlade;

public class CharacterLayeringSystem : SwitchBladeInitializableBehaviour
{
    [SwitchBladeInject] CombatSystem combatSystem;
    ICombatTeam activeTeam;

    protected override void Initialized()
    {
        base.Initialized();
        combatSystem.LeftTeamFacade.CombatTeam.ObservableCurrentCombatCharacterInstance.OnValueChanged += UpdateCharacterLayers;
        combatSystem.RightTeamFacade.CombatTeam.ObservableCurrentCombatCharacterInstance.OnValueChanged += UpdateCharacterLayers;
        combatSystem.CombatTurnManager.OnActiveTeamChange += SetActiveTeam;
    }

    public void SetActiveTeam(ICombatTeam team)
    {
        activeTeam = team;
        UpdateCharacterLayers();
    }

    void UpdateCharacterLayers()
    {
        UpdateLayersForCombatTeam(combatSystem.LeftTeamFacade.CombatTeam);
        UpdateLayersForCombatTeam(combatSystem.RightTeamFacade.CombatTeam);
    }

    void UpdateLayersForCombatTeam(ICombatTeam combatTeam)
    {
        // Example: on the active team the current fighter is on layer 10 and the others on 11. On
        // the other team they are on 0 and 1.
        var baseLayerNumber = GetBaseLayerNumber(combatTeam);
        var characterControllers = combatTeam.GetAllCharacterControllers();
        foreach (var characterController in characterControllers)
        {
            if (characterController == combatTeam.CurrentCharacterSystem)
            {
                characterController.characterSpineAnimation.SetLayer(baseLayerNumber);
            }
            else
            {
                characterController.characterSpineAnimation.SetLayer(baseLayerNumber + 1);
            }
        }
    }

    int GetBaseLayerNumber(ICombatTeam combatTeam)
    {

        // Until SetActiveTeam is first called, activeTeam is null and both teams get base layer 0.
        if (activeTeam == combatTeam)
        {
            return 10;
        }
        else
        {
            return 0;
        }
    }
}
