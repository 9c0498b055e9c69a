/*
 * Hides chosen parts of the battle HUD while this component is enabled. OnEnable asks the injected
 * BattleHUD for a single lens built from the four serialized flags, and OnDisable finishes that
 * lens and clears the field.
 */
using DALRARA.SwitchBlade;
using UnityEngine;

/// <summary>
/// Hides the selected battle HUD pieces from when the component is enabled until it is disabled
/// </summary>
public class BattleHUDPieceConfig : SwitchBladeInitializableBehaviour
{
    [SwitchBladeInject]
    private BattleHUD battleHud;

    [SerializeField]
    private bool hideMayhemBar;

    [SerializeField]
    private bool hideTimer;

    [SerializeField]
    private bool hideAbilities;

    [SerializeField]
    private bool hideSwitchButton;

    private DALRARA.SwitchBlade.Util.Lenses.Lens activeLens;

    protected override void OnEnable()
    {
        // The null check stops a repeat OnEnable from requesting a second lens. Flag changes made
        // while a lens is held take effect only after it has been cleared.
        if (activeLens == null)
        {
            activeLens = battleHud.RequestBattleHUDPieceLens(
                hideMayhemBar: hideMayhemBar,
                hideTimer: hideTimer,
                hideAbilities: hideAbilities,
                hideSwitchButton: hideSwitchButton);
        }
    }

    protected void OnDisable()
    {
        if (activeLens != null)
        {
            activeLens.Finish();
            activeLens = null;
        }
    }
}
