/*
 * Runs the main menu's side-by-side panels and the depth panels stacked on top of them. Startup
 * takes a loading lens and consumes any pending focus to pick the first panel. It may wait on a
 * banner, then builds the overlay and every panel, and shows the banner once loading has cleared.
 * navPanels and indexLookup share indexes with the injected panels list. ChangePanel blocks
 * navigation until the target panel reports that its transition is complete. The tutorial
 * tracker's current requirement drives tray highlights and locks, and animation speed comes from
 * the highest-priority speed lens.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using DALRARA.SwitchBlade.Util;
using Zenject;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util.Promise;
using DALRARA.SwitchBlade.Util.Lenses;

public class PanelNavigationController : SwitchBladeInitializableBehaviour
{
    #region Inject

    [SwitchBladeInject]
    IInstantiator instantiator;

    [SwitchBladeInject]
    List<NavigablePanelScriptable> panels;

    [SwitchBladeInject]
    NavOverlay.Factory navOverlayFactory;

    [SwitchBladeInject]
    PendingMenuManager pendingNavigable;

    [SwitchBladeInject]
    BreadcrumbManager breadcrumbManager;

    [SwitchBladeInject]
    LoadingPanel loadingPanel;

    [SwitchBladeInject]
    BannerDisplayService bannerService;

    #endregion
    NavigablePanelScriptable currentPanel;
    Dictionary<NavigablePanelScriptable, int> indexLookup = new Dictionary<NavigablePanelScriptable, int>();
    List<INavigablePanel> navPanels = new List<INavigablePanel>();

    NavOverlay navOverlay;
    public NavOverlay NavOverlay
    {
        get
        {
            return navOverlay;
        }
    }

    public event System.Action onLockChange = () => { };

    bool nonInteractive = false;
    /// <summary>
    /// The setter raises onLockChange on every assignment, even when the value does not change.
    /// </summary>
    public bool NonInteractive
    {
        get
        {
            return nonInteractive;
        }
        set
        {
            nonInteractive = value;
            onLockChange();
        }
    }

    NavTrayButtonFocusLens trayFocus;

    Stack<IDepthPanel> panelStack = new Stack<IDepthPanel>();
    /// <summary>
    /// The top depth panel wins if the stack is not empty; otherwise this is the navigable panel
    /// found through indexLookup for currentPanel.
    /// </summary>
    public IPanel CurrentPanel
    {
        get
        {
            if (panelStack.Count > 0)
            {
                return panelStack.Peek();
            }
            else
            {
                return navPanels[indexLookup[currentPanel]];
            }
        }
    }

    protected override void Initialized()
    {
        StartCoroutine(RunInitialize());
    }

    IEnumerator RunInitialize()
    {
        var loadingLens = loadingPanel.CreateLens(true);
        // Defaults to the first injected panel. A pending focus with a panel overrides it, and the
        // focus's instructions are passed on even when its panel is null.
        var initialPanel = panels[0];
        ISwitchBladeWrapper additionalConfiguration = null;
        var focus = pendingNavigable.TryConsumeFocus();

        if (focus != null)
        {
            if (focus.Panel != null)
            {
                initialPanel = focus.Panel;
            }
            additionalConfiguration = focus.WithInstructions;
        }

        currentPanel = initialPanel;

        LiveOpsBanner banner = null;
        // A banner is fetched only when no tutorial phase is active and the configuration does not
        // resolve a PreventInterstitials; the promise is polled once per frame, and a rejected
        // promise just leaves banner null.
        if (tutorialTracker.ActivePhase.Current == null)
        {
            PreventInterstitials preventInterstitials;
            if (additionalConfiguration == null || !additionalConfiguration.TryResolve<PreventInterstitials>(out preventInterstitials, true))
            {
                var bannerPromise = bannerService.TryCreateBanner();

                while (bannerPromise.IsPending())
                {
                    yield return null;
                }

                if (bannerPromise.IsResolved())
                {
                    banner = bannerPromise.Result;
                }
            }
        }

        navOverlay = navOverlayFactory.Create();

        for (int i = 0; i < panels.Count; i ++)
        {
            var prefab = instantiator.InstantiatePrefab(panels[i].PanelPrefab, this.transform) as GameObject;

            prefab.transform.SetParent(this.transform, false);
            prefab.transform.localScale = Vector3.one;

            // Panel i is placed at sibling index i + 1, so panel 0 goes to index 1.
            prefab.transform.SetSiblingIndex(i + 1);

            var panel = prefab.GetComponent<INavigablePanel>();

            // Each notify type on the scriptable becomes one breadcrumb listener, built from the
            // manager's observable and sprite for that type; panels with none are not configured.
            var notifyTypes = panels[i].NotifyForValue;
            if(notifyTypes.Count > 0)
            {
                List<BreadcrumbListener> listeners = new List<BreadcrumbListener>();
                for (int j = 0; j < notifyTypes.Count; j++)
                {
                    BreadcrumbListener breadcrumb = new BreadcrumbListener(
                        breadcrumbManager.GetObservable(notifyTypes[j])
                        , breadcrumbManager.GetSprite(notifyTypes[j]));

                    listeners.Add(breadcrumb);
                }

                panel.ConfigureBreadcrumbPanel(listeners);
            }

            navPanels.Add(panel);
            // Dictionary.Add throws if the same scriptable appears twice in panels.
            indexLookup.Add(panels[i], i);

            // Only the chosen panel starts active, with the startup instructions; every other
            // panel starts inactive, and both calls pass true.
            if (panels[i] == currentPanel)
            {
                panel.MakeActive(additionalConfiguration, true);
            }
            else
            {
                panel.MakeInactive(true);
            }
        }

        tutorialTracker.CurrentRequirement.OnValueChanged += UpdateHighlight;

        UpdateHighlight();
        // The tray button focus at priority 1 follows currentPanel; the tray request at priority 0
        // shows the tray and makes it interactable.
        trayFocus = navOverlay.RequestButton(1, currentPanel);
        navOverlay.RequestTray(0, true, true);

        NonInteractive = false;
        loadingLens.Finish();

        // The banner waits until the loading panel is fully offscreen, so it is never shown under
        // the loading screen.
        while (!loadingPanel.IsOffscreen)
            yield return null;

        if(banner != null)
        {
            banner.Show();
        }
    }

    [SwitchBladeInject]
    TutorialTracker tutorialTracker;
    
    TutorialBegNavigateToMenuTab currentTarget;
    ObservableStruct<bool> currentHighlight;

    /// <summary>
    /// With an active tutorial step that targets a tab, that tab is highlighted while it is not the
    /// current panel, and every other tab is locked. In any other case highlights are cleared and
    /// every tab is unlocked. Each call builds a new highlight observable.
    /// </summary>
    void UpdateHighlight()
    {
        if (tutorialTracker.ActivePhase.Current != null)
        {
            currentTarget = tutorialTracker.GetActiveBeg<TutorialBegNavigateToMenuTab>();

            if (currentTarget != null)
            {
                currentHighlight = new ObservableStruct<bool>(currentTarget.Tab != currentPanel);

                navOverlay.ConfigureHighlight(currentTarget.Tab, currentHighlight);
                this.NavOverlay.ConfigureLocks(currentTarget.Tab);
            }
            else
            {
                navOverlay.ConfigureHighlight(null, null);
                this.NavOverlay.ConfigureLocks(null);
            }
        }
        else
        {
            navOverlay.ConfigureHighlight(null, null);
            this.NavOverlay.ConfigureLocks(null);
        }
    }

    public void ChangePanel(NavigablePanelScriptable toPanel, ISwitchBladeWrapper additionalConfiguration = null)
    {
        // Both lookups run before the guard, so a panel missing from indexLookup throws
        // KeyNotFoundException even when navigation is locked.
        int fromIndex = indexLookup[currentPanel];
        int toIndex = indexLookup[toPanel];

        if (NonInteractive || fromIndex == toIndex)
        {
            return;
        }

        currentPanel = toPanel;

        for (int i = 0; i < navPanels.Count; i ++)
        {
            // Other panels get their offset from the old index, and the old panel gets its offset
            // from the new one. Going from index 1 to index 3 of five panels gives -1, -2, 1, 2
            // and 3 for panels 0 to 4.
            int relativeIndex = i - fromIndex;

            if (i == fromIndex)
            {
                relativeIndex = i - toIndex;
            }

            navPanels[i].SetCurrentSide(relativeIndex);
        };

        navPanels[fromIndex].MakeInactive(false);
        navPanels[toIndex].MakeActive(additionalConfiguration, false);

        // Navigation stays locked until the target panel raises OnTransitionComplete, which
        // UnlockNavigation handles and then unsubscribes from.
        NonInteractive = true;
        navPanels[toIndex].OnTransitionComplete += UnlockNavigation;

        // The old button focus is finished before the new one is requested, so only one priority-1
        // focus from this controller exists at a time.
        trayFocus.Finish();
        trayFocus = navOverlay.RequestButton(1, currentPanel);

        if(currentTarget != null)
        {
            // Keeps the tutorial highlight true only while the current panel is not the tab the
            // tutorial wants.
            currentHighlight.UpdateValue(currentTarget.Tab != currentPanel);
        }
    }

    void UnlockNavigation(INavigablePanel fromHere)
    {
        fromHere.OnTransitionComplete -= UnlockNavigation;

        NonInteractive = false;
    }

    void OnDestroy()
    {
        tutorialTracker.CurrentRequirement.OnValueChanged -= UpdateHighlight;
    }

    public INavigablePanel GetPanel(NavigablePanelScriptable fromScriptable)
    {
        // Initialize is called before the lookup; a scriptable that was never registered throws
        // KeyNotFoundException.
        Initialize();

        return navPanels[indexLookup[fromScriptable]];
    }

    public void PushDepthPanel(IDepthPanel thisPanel)
    {
        panelStack.Push(thisPanel);
    }

    public IObservableValue<bool> GetHighlight()
    {
        // Returns an always-true observable only during a tutorial phase with more than one depth
        // panel stacked; in every other case it returns null.
        if (tutorialTracker.ActivePhase.Current != null)
        {
            if(panelStack.Count > 1)
            {
                return new ObservableStruct<bool>(true);
            }

            return null;
        }

        return null;
    }

    public void PopPanel()
    {
        // Stack.Pop throws InvalidOperationException on an empty stack; the popped panel is
        // cancelled.
        panelStack.Pop().Cancel();
    }

    public void DoAutoNavigate(NavigablePanelScriptable toPanel, float withSpeedMultiplier)
    {
        StartCoroutine(AutoNavigate(toPanel, withSpeedMultiplier));
    }

    /// <summary>
    /// Raises panel animation speed with a priority-1 lens while depth panels are popped, at most
    /// one per frame and only once the top panel is fully active. The lens is finished once the
    /// stack is empty. Then the coroutine waits for the current panel to be fully active before
    /// calling ChangePanel, which still returns early if navigation is locked.
    /// </summary>
    IEnumerator AutoNavigate(NavigablePanelScriptable toPanel, float withSpeedMultiplier)
    {
        AnimationSpeedLens speedLens = RequestLens(1, withSpeedMultiplier);

        while (panelStack.Count > 0)
        {
            if (panelStack.Peek().IsFullyActive())
            {
                PopPanel();
            }

            yield return null;
        }

        speedLens.Finish();

        if (currentPanel != toPanel)
        {
            var activePanel = GetPanel(currentPanel);

            while (!activePanel.IsFullyActive())
            {
                yield return null;
            }

            ChangePanel(toPanel);
        }
    }

    LensManager<AnimationSpeedLens> panelAnimationSpeedManager = new LensManager<AnimationSpeedLens>();
    public AnimationSpeedLens RequestLens(int priority, float speedMultiplier)
    {
        // No refresh is attached to the lens; GetPanelAnimationRate reads the lenses each time it
        // is called.
        AnimationSpeedLens lens = panelAnimationSpeedManager.CreateLens();
        lens.Priority = priority;
        lens.SpeedMultiplier = speedMultiplier;

        return lens;
    }

    public float GetPanelAnimationRate()
    {
        // Returns the multiplier of the highest-priority lens, with the earliest winning a tie, or
        // 1.0 when no lenses exist. With lenses (priority 0, 0.5) and (priority 1, 3) the rate is
        // 3.
        if (panelAnimationSpeedManager.AnyLensesExist())
        {
            AnimationSpeedLens animationSpeed = (AnimationSpeedLens)panelAnimationSpeedManager.Lenses[0];

            for (var i = 1; i < panelAnimationSpeedManager.Lenses.Count; i++)
            {
                AnimationSpeedLens checkLens = (AnimationSpeedLens)panelAnimationSpeedManager.Lenses[i];

                if (checkLens.Priority > animationSpeed.Priority)
                {
                    animationSpeed = checkLens;
                }
            }

            return animationSpeed.SpeedMultiplier;
        }
        else
        {
            return 1.0f;
        }
    }
}

/// <summary>
/// Marker type: when the startup configuration resolves one, RunInitialize skips the banner.
/// </summary>
public class PreventInterstitials
{
}
