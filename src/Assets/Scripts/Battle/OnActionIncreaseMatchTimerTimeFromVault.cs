using DALRARA.SwitchBlade;
using UnityEngine;
using UnityEngine.Serialization;

/// <summary>
/// Increases the match timer's time given a point vault's value.
/// </summary>
public class OnActionIncreaseMatchTimerTimeFromVault : SwitchBladeInitializableBehaviour, IActionResponder
{
    [SwitchBladeInject]
    private CombatSystem combatSystem;

    /// <summary>
    /// The vault to get the events from
    /// </summary>
    [SerializeField]
    private PointVaultBehaviour pointVault;

    [SerializeField]
    private float baseValue;

    [SerializeField]
    private float pointValueScale = 1f;

    public void DispatchEvent(ISwitchBladeWrapper provider = null)
    {
        combatSystem.CombatTurnManager.ActiveTeamFacade.MatchTimer.AddTimeNormalized(ComputeValue());
    }

    /// <summary>
    /// The value is base plus the vault total times the scale. For example, base 0.1, total 4 and
    /// scale 0.05 give 0.3. The vault is only read here, not withdrawn.
    /// </summary>
    private float ComputeValue()
    {
        return baseValue + (((float)pointVault.PointVault.TotalCount.Current) * pointValueScale);
    }
}
