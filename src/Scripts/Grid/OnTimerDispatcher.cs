/*
 * Dispatches to every injected responder each time a countdown runs out in Update; each countdown
 * is drawn at random between minTimeBetweenDispatch and maxTimeBetweenDispatch seconds. In Always
 * mode a new countdown starts at once. In OncePerEnable mode it stays at zero until the component
 * is enabled again.
 */
using System.Collections.Generic;
using DALRARA.SwitchBlade;
using UnityEngine;

public class OnTimerDispatcher : SwitchBladeInitializableBehaviour
{
    [SwitchBladeInject]
    private List<IActionResponder> responders;

    public float minTimeBetweenDispatch = .5f;
    public float maxTimeBetweenDispatch = 1f;

    private float timer;

    public enum RefreshTimerMode
    {
        Always,
        OncePerEnable,
    }

    public bool restartOnReEnable;

    public RefreshTimerMode refreshMode;
           

    protected override void Initialized()
    {
        if (isActiveAndEnabled)
        {
            RefreshTimer();
        }
    }

    protected override void InitializedThenEnabled()
    {
        // An expired timer is restarted on every enable. restartOnReEnable also discards any time
        // still remaining.
        if (timer <= 0
            || restartOnReEnable)
        {
            RefreshTimer();
        }
    }

    private void Update()
    {
        // A timer at or below zero is idle, so a drawn interval of exactly 0 never dispatches.
        if (timer > 0)
        {
            timer -= Time.deltaTime;

            if (timer <= 0)
            {
                if (refreshMode == RefreshTimerMode.Always)
                {
                    // Overshoot is dropped: with 0.1 left and a 0.3 second frame the timer reaches
                    // -0.2, and the new interval starts fresh.
                    RefreshTimer();
                }

                foreach (var responder in responders)
                {
                    responder.DispatchEvent();
                }
            }
        }
    }

    private void RefreshTimer()
    {
        timer = Random.Range(minTimeBetweenDispatch, maxTimeBetweenDispatch);
    }
}
