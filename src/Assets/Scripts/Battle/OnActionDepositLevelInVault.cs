/*
 * On an action event, multiplies the character's current level by scale and applies the configured
 * vault operation to that amount under damageType.
 */
using DALRARA.SwitchBlade;
using System;
using UnityEngine;
using UnityEngine.Serialization;

/// <summary>
/// Deposits a character's level into the vault.
/// </summary>
public class OnActionDepositLevelInVault : MonoBehaviour, IActionResponder
{
    public PointVaultBehaviour PointVault;
    public PointVaultOperationType PointVaultOperationType;
    public DamageType damageType;
    public double scale = 1;

    [SwitchBladeInject]
    private CharacterController characterController;

    public void DispatchEvent(ISwitchBladeWrapper provider = null)
    {
        // Example: level 7 at the default scale of 1 sends 7. A scale of 2.5 sends 17.5.
        double levelIntoVault = characterController.CombatCharacterInstance.Progress.Level.Current * scale;
        PointVaultOperation.PerformOperation(PointVault, PointVaultOperationType, damageType, (decimal)levelIntoVault);
    }
}
