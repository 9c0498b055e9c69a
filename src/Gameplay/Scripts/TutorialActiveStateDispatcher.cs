/*
 * Dispatches when the tutorial's active phase is set or cleared, as chosen by two serialized
 * flags, checking once on enable and on each phase change until disabled.
 */
using System.Collections.Generic;
using DALRARA.SwitchBlade;
using UnityEngine;

public class TutorialActiveStateDispatcher : BaseDispatcher
{
    [SerializeField]
    private bool onActive = true;

    [SerializeField]
    private bool onInactive;

    [SwitchBladeInject]
    private TutorialTracker tracker;

    [SwitchBladeInject]
    private List<IActionResponder> responders;

    protected override void OnEnable()
    {
        tracker.ActivePhase.OnValueChanged += CheckForDispatch;
        CheckForDispatch();
    }
    
    private void OnDisable()
    {
        tracker.ActivePhase.OnValueChanged -= CheckForDispatch;
    }

    private void CheckForDispatch()
    {
        // A non-null current phase counts as active; with both flags set, every check dispatches.
        bool tutorialActive = tracker.ActivePhase.Current != null;
        
        if (tutorialActive && onActive)
        {
            Dispatch();
        }

        if (!tutorialActive && onInactive)
        {
            Dispatch();
        }
    }
}
