/*
 * On an action event, evaluates tierToPointCurve at the injected weapon's current star tier. It
 * then applies the configured vault operation with the curve's value under damageType.
 */
using DALRARA.SwitchBlade;
using System;
using UnityEngine;
using UnityEngine.Serialization;

/// <summary>
/// Deposits a weapon's tier into the vault.
/// </summary>
public class OnActionDepositScaledWeaponTierInVault : MonoBehaviour, IActionResponder
{
    public PointVaultBehaviour PointVault;
    public AnimationCurve tierToPointCurve;
    public DamageType damageType;
    public PointVaultOperationType PointVaultOperationType;

    [SwitchBladeInject]
    private CombatEquipmentInstance combatEquipmentInstance;

    public void DispatchEvent(ISwitchBladeWrapper provider = null)
    {
        // The curve's keys set the points for each weapon tier, and tiers between keys get
        // interpolated values.
        PointVaultOperation.PerformOperation(PointVault, PointVaultOperationType, damageType,
            (decimal)tierToPointCurve.Evaluate(combatEquipmentInstance.Progress.StarTier.Current));
    }
}
