/*
 * When dispatched, tries to withdraw ToSubtract points, converted to decimal, from the vault; the
 * result of the attempt is not checked.
 */
using UnityEngine;
using DALRARA.SwitchBlade;
public class OnActionSubtractFromVaultContents : MonoBehaviour, IActionResponder {
    public PointVaultBehaviour PointVault;
    public int ToSubtract = 1;
    public void DispatchEvent(ISwitchBladeWrapper provider = null)
    {
        PointVault.PointVault.TryWithdraw((decimal)ToSubtract);
    }
}
