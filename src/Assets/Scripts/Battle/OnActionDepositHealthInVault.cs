/*
 * On an action event, multiplies the character's current health by scale and applies the
 * configured vault operation to that amount under damageType.
 */
using DALRARA.SwitchBlade;
using UnityEngine;
using UnityEngine.Serialization;

/// <summary>
/// Deposits health into vault
/// </summary>
public class OnActionDepositHealthInVault : MonoBehaviour, IActionResponder
{
    public PointVaultBehaviour PointVault;
    public PointVaultOperationType PointVaultOperationType;
    public DamageType damageType;
    public double scale;

    [SwitchBladeInject]
    private CharacterController characterController;

    public void DispatchEvent(ISwitchBladeWrapper provider = null)
    {
        // Example: 80 current health with a scale of 0.5 sends 40 to the operation.
        double healthIntoVault = characterController.CombatCharacterInstance.CurrentHealth.Current * scale;
        PointVaultOperation.PerformOperation(PointVault, PointVaultOperationType, damageType, (decimal)healthIntoVault);
    }
}
