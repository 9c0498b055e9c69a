/*
 * Overrides time dilation while enabled. It requests an override lens from the injected
 * TimeDilationManager, fills in its priority, time scale and smooth time from serialized fields,
 * and finishes the lens on disable.
 */
using DALRARA.SwitchBlade;
using UnityEngine;

/// <summary>
/// Overrides the time dilation from when the component is enabled until it is disabled
/// </summary>
public class CombatTimeDialationConfig : SwitchBladeInitializableBehaviour
{
    [SwitchBladeInject]
    private DALRARA.SwitchBlade.Util.TimeDilationManager timeDialationManager;

    private DALRARA.SwitchBlade.Util.TimeDilationLens lens;

    [SerializeField]
    private int priority;

    [SerializeField]
    private float timeScale;

    [SerializeField]
    private float smoothTime;

    protected override void OnEnable()
    {
        // Finishes any lens left open by an earlier enable, so this component holds at most one
        // override.
        if (lens != null &&
            lens.IsFinished == false)
        {
            lens.Finish();
        }

        lens = timeDialationManager.RequestOverride();
        lens.Config.Priority = priority;
        lens.Config.TimeScale = timeScale;
        lens.Config.SmoothTime = smoothTime;
    }

    public void OnDisable()
    {
        if (lens != null &&
            lens.IsFinished == false)
        {
            lens.Finish();
        }
    }
}
