/*
 * Carries everything SelectionPanel.Factory.Create reads to build a panel: the close callback, the
 * starting slot, the element list, the empty-slot profile, breadcrumb listeners, a tutorial
 * requirement and optional sorting choices. Create writes byNew into defaultMetric when any
 * element is new, so an instance can change after use.
 */
using DALRARA.SwitchBlade.Util;
using DALRARA.SwitchBlade.Util.Lenses;
using System;
using System.Collections.Generic;

/// <summary>
/// A construct that contains all relevant information for a SelectionPanel to be created.
/// Filled out and provided to the SelectionPanel's factory.
/// </summary>
public class SelectionPanelInfo {
    public Action onClose;
    /// <summary>
    /// May be null, in which case the panel hides its current-selection area.
    /// </summary>
    public IUISlot initialFocus;
    /// <summary>
    /// Must not be null; Create iterates it to check for new elements.
    /// </summary>
    public IList<ILens<ISelectableElement>> forElements;
    public EmptySlotProfile emptyProfile;
    public List<BreadcrumbListener> breadcrumbListeners;
    public List<ISelectionSortingMetric> additionalSortingMetrics;
    public ISelectionSortingMetric defaultMetric;
    public TutorialRequirement tutorialReq;

    /// <summary>
    /// additionalSortingMetrics and defaultMetric default to null. Null extras add nothing, and a
    /// null default selects the first metric.
    /// </summary>
    public SelectionPanelInfo(Action onClose, IUISlot initialFocus, IList<ILens<ISelectableElement>> forElements, EmptySlotProfile emptyProfile, List<BreadcrumbListener> breadcrumbListeners, TutorialRequirement tutorialReq, List<ISelectionSortingMetric> additionalSortingMetrics = null, ISelectionSortingMetric defaultMetric = null) {
        this.onClose = onClose;
        this.initialFocus = initialFocus;
        this.forElements = forElements;
        this.emptyProfile = emptyProfile;
        this.breadcrumbListeners = breadcrumbListeners;
        this.additionalSortingMetrics = additionalSortingMetrics;
        this.defaultMetric = defaultMetric;
        this.tutorialReq = tutorialReq;
    }
}
