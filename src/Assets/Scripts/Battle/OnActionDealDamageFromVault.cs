/*
 * On an action event, withdraws every entry of damageTypeFromVault from the vault and sums their
 * amounts. It then deals the rounded total to each target the selector currently holds as valid.
 */
using DALRARA.SwitchBlade;
using UnityEngine;
using UnityEngine.Serialization;

/// <summary>
/// Deals damage from vault
/// </summary>
public class OnActionDealDamageFromVault : MonoBehaviour, IActionResponder
{
    public PointVaultBehaviour PointVault;

    [SwitchBladeInject]
    private CharacterController characterSystem;

    public TargetSelector target;

    public DamageType damageTypeFromVault;

    public void DispatchEvent(ISwitchBladeWrapper provider = null)
    {
        var damageAmt = 0.0M;

        foreach (PointVaultDatum dataElement in PointVault.PointVault.WithdrawAll(damageTypeFromVault))
        {
            damageAmt += dataElement.Amount;
        }

        foreach (CharacterController characterController in target.CurrentValidTargets.Current)
        {
            // Math.Round on a decimal rounds halves to even, so 2.5 becomes 2 and 3.5 becomes 4.
            characterController.TakeDamage(damageTypeFromVault, (int)System.Math.Round(damageAmt));
        }
    }
}
