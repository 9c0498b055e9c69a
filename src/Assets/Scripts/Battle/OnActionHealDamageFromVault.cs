using DALRARA.SwitchBlade;
using UnityEngine;
using UnityEngine.Serialization;

/// <summary>
/// Heals damage from vault
/// </summary>
public class OnActionHealDamageFromVault : MonoBehaviour, IActionResponder
{
    public PointVaultBehaviour PointVault;

    [SwitchBladeInject]
    private CharacterController characterSystem;

    public void DispatchEvent(ISwitchBladeWrapper provider = null)
    {
        var healAmt = 0.0M;

        // No damage type to filter because its not currently fit for vampiric effects
        foreach (PointVaultDatum dataElement in PointVault.PointVault.WithdrawAll())
        {
            healAmt += dataElement.Amount;
        }

        // Entries of every type are summed and then rounded once into a whole heal. For example,
        // 1.3 + 1.3 = 2.6 heals 3.
        characterSystem.Heal((int)System.Math.Round(healAmt));

    }
}
