/*
 * On an action event, has the injected character deal damage scaled by its level, then passes the
 * result to DamageResultDispatcher when one is set.
 */
using DALRARA.SwitchBlade;
using System;
using UnityEngine;

/// <summary>
/// A dispatcher that deals damage after modifying that damage based on the character's level.
/// </summary>
public class OnActionDealScaledDamage : MonoBehaviour, IActionResponder
{
    [SwitchBladeInject]
    private CharacterController characterSystem;

    public int baseDamageAmount;
    public float damageScalingPerLevel;
    public DamageType damageType;

    public BaseDispatcher DamageResultDispatcher;

    public void DispatchEvent(ISwitchBladeWrapper provider = null)
    {
        // Damage is base × (1 + level × scaling), floored. For example, base 10, scaling 0.1 and
        // level 5 give 10 + 5 × 1 = 15.
        float LevelModifiedDamage = (baseDamageAmount + (characterSystem.CombatCharacterInstance.Progress.Level.Current * 
            (baseDamageAmount * damageScalingPerLevel)));

        var damageResult = characterSystem.DealDamage(damageType, Mathf.FloorToInt(LevelModifiedDamage));
        if (DamageResultDispatcher != null)
        {
            DamageResultDispatcher.Dispatch(new BasicActionResponse<CharacterController.DamageResult>(damageResult));
        }
    }
}
