/*
 * Holds a camera focus lens on the environment while enabled, requesting it on enable after
 * initialization and flushing it on disable.
 */
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util.Lenses;

public class FocusOnEnvironment : SwitchBladeInitializableBehaviour
{
    [SwitchBladeInject] CombatCameraFocusSystem cameraFocusSystem;

    IDestructibleLens lens;

    protected override void Initialized()
    {
        base.Initialized();
        if (isActiveAndEnabled)
        {
            InitializedThenEnabled();
        }
    }

    protected override void InitializedThenEnabled()
    {
        // Flushing first stops a repeat call from holding two lenses.
        LensUtilities.FlushLens(ref lens);
        lens = cameraFocusSystem.FocusOnEnvironment();
    }

    void OnDisable()
    {
        LensUtilities.FlushLens(ref lens);
    }
}
