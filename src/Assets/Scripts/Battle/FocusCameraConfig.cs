/*
 * While enabled, asks the camera focus system to focus on the injected combat team, or on its
 * weapon when FocusOnWeapon is set. On disable, it finishes the returned lens if it is non-null
 * and still open.
 */
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util.Lenses;
using UnityEngine;

/// <summary>
/// Focus the camera onto a combat team or weapon
/// </summary>
public class FocusCameraConfig: SwitchBladeInitializableBehaviour
{
    [SwitchBladeInject]
    private CombatCameraFocusSystem combatCameraFocusSystem;

    [SwitchBladeInject]
    private ICombatTeam combatTeam;

    [SwitchBladeInject]
    private ICharacterControllerTargeter targeter;

    [SerializeField]
    private bool FocusOnWeapon = false;

    private ILens cameraFocusLens;

    protected override void OnEnable()
    {
        base.OnEnable();
        cameraFocusLens = combatCameraFocusSystem.TryFocus(combatTeam, FocusOnWeapon);
    }

    protected void OnDisable()
    {
        if(cameraFocusLens != null && cameraFocusLens.IsFinished == false)
        {
            cameraFocusLens.Finish();
        }
    }
}
