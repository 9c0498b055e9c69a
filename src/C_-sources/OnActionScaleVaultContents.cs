/*
 * When dispatched, multiplies the point vault's contents for every damage type by Multiplier,
 * which is converted to decimal for the vault operation.
 */
using UnityEngine;
using DALRARA.SwitchBlade;
public class OnActionScaleVaultContents : MonoBehaviour, IActionResponder {
    public PointVaultBehaviour PointVault;
    public float Multiplier = 1f;
    public void DispatchEvent(ISwitchBladeWrapper provider = null)
    {
        DamageType[] values = System.Enum.GetValues(typeof(DamageType)) as DamageType[];
        foreach(DamageType TypeToMulti in values) {
            PointVaultOperation.MultiplyOperation(PointVault.PointVault, TypeToMulti, (decimal)Multiplier);
        }
    }
}
