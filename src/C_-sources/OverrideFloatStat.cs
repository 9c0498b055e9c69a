/*
 * While enabled, applies valueModifier to the chosen float stat through a modifier lens, which is
 * flushed on disable.
 */
using UnityEngine;
using DALRARA.SwitchBlade.Util.Lenses;

public class OverrideFloatStat : FloatStatBehaviour {
    [SerializeField] private float valueModifier = 1f;
    private MutableLens<float> damageLens;

    protected void OnEnable() {
        var relevantStat = GetRelevantStat();
        damageLens = relevantStat.RequestModifier(valueModifier);
    }

    void OnDisable() {
        LensUtilities.FlushLens(ref damageLens);
    }
}
