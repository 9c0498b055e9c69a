using DALRARA.SwitchBlade;
using UnityEngine;

/// <summary>
/// This component highlights the character switch button whenever it is enabled
/// </summary>
public class CharacterSwitchHighlightConfig : SwitchBladeInitializableBehaviour
{
    [SwitchBladeInject]
    private BattleHUD hud;

    private DALRARA.SwitchBlade.Util.Lenses.Lens lens;

    protected override void OnEnable()
    {
        // The switch button stays highlighted until OnDisable finishes this lens.
        lens = hud.HighlightSwitchButton.CreateLens();
    }

    private void OnDisable()
    {
        if (lens != null)
        {
            lens.Finish();
            lens = null;
        }
    }
}
