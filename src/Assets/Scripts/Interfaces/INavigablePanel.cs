/*
 * An IPanel that switches between active and inactive, optionally skipping animation, and raises
 * OnTransitionComplete with itself when a transition ends.
 */
using System;
using System.Collections.Generic;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util.Lenses;
using UnityEngine;

public interface INavigablePanel : IPanel
{
    void SetCurrentSide(int setTo);
    void MakeInactive(bool skipAnimation=false);
    /// <summary>
    /// additionalConfiguration defaults to null, so callers that need no extra setup can omit it.
    /// </summary>
    void MakeActive(ISwitchBladeWrapper additionalConfiguration=null, bool skipAnimation=false);
    bool IsFullyActive();

    void ConfigureBreadcrumbPanel(List<BreadcrumbListener> breadcrumbListeners);
    event Action<INavigablePanel> OnTransitionComplete;
}
