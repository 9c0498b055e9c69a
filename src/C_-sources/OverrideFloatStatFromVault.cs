/*
 * While enabled, modifies the chosen float stat by a value that follows the point vault. Each
 * change to the vault's total recomputes that value and writes it into the held lens. Disable
 * unsubscribes and flushes the lens.
 */
using UnityEngine;
using DALRARA.SwitchBlade.Util.Lenses;

public class OverrideFloatStatFromVault : FloatStatBehaviour {
    [SerializeField] PointVaultBehaviour pointVault;
    [SerializeField] private float baseValue = 1f;
    [SerializeField] private float pointValueScale = 1f;
    private MutableLens<float> damageLens;

    protected void OnEnable() {
        var value = ComputeValue();
        pointVault.PointVault.TotalCount.OnValueChanged += TotalCount_OnValueChanged;
        var relevantStat = GetRelevantStat();
        damageLens = relevantStat.RequestModifier(value);
    }

    void TotalCount_OnValueChanged ()
    {
        damageLens.SetData(ComputeValue());
    }

    private float ComputeValue () {
        // For example, base 1, scale 0.5 and 4 points give 1 + 4 × 0.5 = 3.
        return baseValue + (float)pointVault.PointVault.TotalCount.Current * pointValueScale;
    }

    void OnDisable() {
        pointVault.PointVault.TotalCount.OnValueChanged -= TotalCount_OnValueChanged;
        LensUtilities.FlushLens(ref damageLens);
    }
}
