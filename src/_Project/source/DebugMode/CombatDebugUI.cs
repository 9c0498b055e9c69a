/*
 * Debug controls for combat that act on the injected team facade. Every frame it writes the
 * current damage for each damage type into a text field. Its public methods charge, damage or kill
 * characters, add mayhem points and add a combo hit. They also toggle invincibility or a frozen
 * match timer. The two toggles keep the lens objects they requested, so the next call can finish
 * those lenses and restore normal behaviour.
 */
using System;
using System.Collections.Generic;
using DALRARA.SwitchBlade.Util;
using DALRARA.SwitchBlade.Util.Lenses;
using UnityEngine;
using UnityEngine.UI;
using DALRARA.SwitchBlade;

public class CombatDebugUI : SwitchBladeInitializableBehaviour {

    [SwitchBladeInject]
    private TeamFacade teamFacade;

    [SerializeField]
    private Text attackText;

    [SerializeField]
    private List<Lens> immunityLenses = new List<Lens>();

    Lens stopTimerLens = null;

	// Update is called once per frame
	public void Update ()
    {
        string attackString = "Attack:";
        // Adds one line for each DamageType value, in the order that Enum.GetValues returns them.
        foreach (DamageType type in Enum.GetValues(typeof(DamageType)))
        {
            attackString += "\n" + type.ToString() + ": " +
            teamFacade.RhythmSystemInfo.GetAmountOfDamage(type);
        }
        attackText.text = attackString;
    }
    public void ChargeCharacter()
    {
        List<BoardAbilityInstance> abilityInstances = teamFacade.CombatTeam
            .ObservableCurrentCombatCharacterInstance.Current
            .BoardAbilityInstances;

        for (int i = 0; i < abilityInstances.Count; i++)
        {
            var abilityInstance = abilityInstances[i];
            // Tops each ability up to exactly its cost and leaves abilities already at or above
            // cost unchanged. For example, an ability with power 3 and cost 10 receives 7.
            if (abilityInstance.CurrentPower < abilityInstance.Cost)
            {
                abilityInstance.AddPower(abilityInstance.Cost - abilityInstance.CurrentPower);
            }
        }
    }

    public void DamageCharacter()
    {
        // Deals 20% of max health, rounded down; a max health of 123 gives 24 damage.
        var damage = Mathf.FloorToInt(teamFacade.CombatTeam.CurrentCombatCharacter.MaxHealth * 0.2f);
        teamFacade.CombatTeam.CurrentCharacterSystem.TakeDamage(DamageType.Neutral, damage);
        teamFacade.CombatTeam.SwitchCharacterIfCharacterDead();
    }

    public void KillCharacter()
    {
        teamFacade.CombatTeam.CurrentCharacterSystem.TakeDamage(DamageType.Neutral, int.MaxValue);
        teamFacade.CombatTeam.SwitchCharacterIfCharacterDead();
    }

    public void KillTeam()
    {
        foreach (var controller in teamFacade.CombatTeam.GetAllCharacterControllers())
        {
            controller.TakeDamage(DamageType.Neutral, 10000);
        }
    }

    public void GodMode()
    {
        // An empty list means god mode is off, so the call requests a lowest-health lens of
        // int.MaxValue for each character. Otherwise it finishes every stored lens and clears the
        // list.
        if (immunityLenses.Count == 0)
        {
            foreach (var combatCharacterInstance in teamFacade.CombatTeam.GetAllCombatCharacters())
            {
                immunityLenses.Add(combatCharacterInstance.RequestLowestHealthLens(int.MaxValue) as Lens);
            }
        }
        else
        {
            for (int i = immunityLenses.Count - 1; i >= 0; i--)
            {
                immunityLenses[i].Finish();
            }

            immunityLenses.Clear();
        }
    }

    public void ToggleFreezeTimer()
    {
        if (stopTimerLens == null)
        {
            stopTimerLens = teamFacade.MatchTimer.RequestStopTimerLens();
        }
        else
        {
            stopTimerLens.Finish();
            stopTimerLens = null;
        }
    }

    public void ChargeMayhem()
    {
        teamFacade.MayhemSystemInformation.AddPoints(100f);
    }

    public void AddComboHit()
    {
        teamFacade.CombatTeam.CurrentCharacterSystem.AttackRhythmSystem.AddAttack(new Attack(DamageType.Red, 5));
    }
}
