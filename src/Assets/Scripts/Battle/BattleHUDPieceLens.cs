using DALRARA.SwitchBlade.Util.Lenses;
using UnityEngine;

/// <summary>
/// This lens holds which battle HUD pieces should be hidden.
/// </summary>
public class BattleHUDPieceLens : Lens
{
    /// <summary>
    /// A flag set to true asks for that HUD piece to be hidden while the lens is open.
    /// </summary>
    public bool HideMayhemBar;
    public bool HideTimer;
    public bool HideAbilities;
    public bool HideSwitchButton;
}
