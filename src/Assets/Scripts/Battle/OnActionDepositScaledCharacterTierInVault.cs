/*
 * On an action event, evaluates tierToPointCurve at the character's current star tier. It then
 * applies the configured vault operation with the curve's value under damageType.
 */
using DALRARA.SwitchBlade;
using System;
using UnityEngine;
using UnityEngine.Serialization;

/// <summary>
/// Deposits a character's tier into the vault.
/// </summary>
public class OnActionDepositScaledCharacterTierInVault : MonoBehaviour, IActionResponder
{
    public PointVaultBehaviour PointVault;
    public AnimationCurve tierToPointCurve;
    public DamageType damageType;
    public PointVaultOperationType PointVaultOperationType;

    [SwitchBladeInject]
    private CharacterController characterController;

    public void DispatchEvent(ISwitchBladeWrapper provider = null)
    {
        // The tier is the curve's time input, so the curve's keys set the points for each tier,
        // and values between keys are interpolated.
        PointVaultOperation.PerformOperation(PointVault, PointVaultOperationType, damageType,
            (decimal)tierToPointCurve.Evaluate(characterController.CombatCharacterInstance.Progress.StarTier.Current));
    }
}
