/*
 * On an action event, takes a DamageResult from the provider and filters the dealt damage by its
 * type. It then applies the configured vault operation with that amount under the same damage
 * type. Nothing happens if no DamageResult resolves.
 */
using DALRARA.SwitchBlade;
using UnityEngine;
using UnityEngine.Serialization;

/// <summary>
/// Deposits damage into vault
/// </summary>
public class OnActionDepositDamageInVault : MonoBehaviour, IActionResponder
{
    public PointVaultBehaviour PointVault;
    public PointVaultOperationType PointVaultOperationType;
    public bool ScaleToMaxHP = false;
    public PointVaultFilter DamageFilter = new PointVaultFilter();

    public void DispatchEvent(ISwitchBladeWrapper provider = null)
    {
        CharacterController.DamageResult damageResult;
        if (provider.TryResolve(out damageResult) == true)
        {
            var amount = DamageFilter.FilterDamage(damageResult.DamageType, damageResult.DamageDealt);

            if(ScaleToMaxHP == true)
            {
                // Example: 30 damage against a health total of 120 gives 0.25 instead of 30.
                amount /= (decimal)damageResult.HealthTotal;
            }

            PointVaultOperation.PerformOperation(PointVault, PointVaultOperationType, damageResult.DamageType,
                amount);
        }
    }
}
