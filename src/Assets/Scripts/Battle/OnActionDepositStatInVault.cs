/*
 * On an action event, reads the total value of the chosen character stat, multiplies it by scale,
 * and applies the configured vault operation to the result under damageType.
 */
using DALRARA.SwitchBlade;
using UnityEngine;
using UnityEngine.Serialization;

/// <summary>
/// Vault a stat from the character when an event is recieved
/// </summary>
public class OnActionDepositStatInVault : MonoBehaviour, IActionResponder
{
    public PointVaultBehaviour PointVault;
    public PointVaultOperationType PointVaultOperationType;
    public CharacterStatType CharacterStatType;
    public DamageType damageType;

    [SwitchBladeInject]
    private CharacterController characterController;
    public double scale = 1;

    public void DispatchEvent(ISwitchBladeWrapper provider = null)
    {
        int stat = characterController.CombatCharacterInstance.Stats.GetStat(CharacterStatType).TotalStatValue;

        // Example: a total stat of 12 with a scale of 1.5 sends 18. The product is a double before
        // the decimal conversion.
        PointVaultOperation.PerformOperation(PointVault, PointVaultOperationType, damageType, (decimal)(stat * scale));
    }
}
