/*
 * Play screen that sends the player to the progression map, the first live event galaxy, a debug
 * galaxy, or a quick-play sub-panel. Each map choice stores a galaxy on the injected galaxy
 * manager and then asks the load manager for the map scene. Quick play opens a depth panel that
 * stays up until FinishDive runs. The activation hooks gate the buttons on equipped characters and
 * the tutorial phase, and a scroll watcher marks the buttons as moving while the list moves.
 */
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class NavigablePlayPanel : NavigablePanel
{
    public LayoutGroup MainPanelMargins;

    public ScrollRect scrollRect;
    public ScrollRectReporter scrollReporter;

    /// <summary>
    /// Set only while WaitForScrollSettled runs, so ScrollMoving starts at most one watcher;
    /// BeforeInactivation stops it and clears it.
    /// </summary>
    private Coroutine scrollMovingRoutine;

    [Space(10), Header("World Map Components")]
    public NavigablePlayPanelButton ProgressionMapButton;
    public WorldMapGalaxyScriptable ProgressionMapGalaxy;

    [Space(10), Header("Quick Play Components")]
    public NavigablePlayPanelButton QuickPlayButton;

    [Space(10), Header("Event Map Components")]
    public NavigablePlayPanelButton EventMapButton;
    public TMPro.TextMeshProUGUI eventMapName;

    [Space(10), Header("Debug Components")]
    public NavigablePlayPanelButton DebugGalaxyButton;

    private List<NavigablePlayPanelButton> allButtons;
    /// <summary>
    /// Shared highlight flag. Only ProgressionMapButton subscribes to it, so only that button can
    /// show the pointing finger.
    /// </summary>
    private ObservableStruct<bool> galaxyButtonHighlight = new ObservableStruct<bool>(false);

    [SwitchBladeInject]
    private Inventory inventory;

    [SwitchBladeInject]
    private AsyncLoadManager loadManager;
    [SwitchBladeInject]
    private RenroRiaSceneDatabase sceneDB;
    [SwitchBladeInject]
    private PendingGalaxyManager galaxyManager;
    [SwitchBladeInject]
    private MMMGalaxyMapDatabase galaxyDB;
    [SwitchBladeInject]
    private MMMLocalizationHelper locHelper;
    [SwitchBladeInject]
    private PendingMenuManager pendingMenu;

    public NavigablePanelScriptable QuickPlayPending;

    [SwitchBladeInject]
    private QuickplayPanel.Factory quickplayPanelFactory;
    private IDepthPanel depthPanel;

    [SwitchBladeInject]
    private TutorialTracker tracker;

    [SwitchBladeInjectOptional]
    private DALRARA.SwitchBlade.Util.ReleaseBuildService.IReleaseBuildService releaseBuildService;

    public string panelLocalizedId { get { return "Play"; } }

    protected override void Initialized()
    {
        MainPanelMargins.padding.top = Mathf.RoundToInt(UserInterfaceConstants.GameHUDTopMargin);
        // Bottom padding covers the whole navigation overlay plus the z component of the basic
        // margins, rounded to whole pixels.
        MainPanelMargins.padding.bottom = Mathf.RoundToInt(
            UserInterfaceConstants.NavOverlayWholeMargin + UserInterfaceConstants.BasicMargins.z);

        allButtons = new List<NavigablePlayPanelButton>();

        ProgressionMapButton.Button.onClick.AddListener(() => GoToProgressionMap());
        allButtons.Add(ProgressionMapButton);
        ProgressionMapButton.ConfigureHighlight(galaxyButtonHighlight);

        QuickPlayButton.Button.onClick.AddListener(() => GoToQuickPlay());
        allButtons.Add(QuickPlayButton);

        EventMapButton.Button.onClick.AddListener(() => GoToLiveMap());
        allButtons.Add(EventMapButton);

        // A missing release-build service counts as a release build, so the debug button is kept
        // only when the service exists and reports a non-release build.
        if (releaseBuildService != null && !releaseBuildService.IsReleaseBuild)
        {
            DebugGalaxyButton.Button.onClick.AddListener(() => GoToDebugMap());
            allButtons.Add(DebugGalaxyButton);
        }
        else
        {
            // Destroy only takes effect later in the frame, so the button is hidden and detached
            // first. Setting the field to null lets later code test for it.
            DebugGalaxyButton.gameObject.SetActive(false);
            DebugGalaxyButton.transform.SetParent(null);
            Destroy(DebugGalaxyButton.gameObject);
            DebugGalaxyButton = null;
        }
    }

    private void GoToProgressionMap()
    {
        // The galaxy is set on the shared manager before the load is requested. The progression,
        // debug and live buttons differ only in which galaxy they set.
        galaxyManager.PendingGalaxy = ProgressionMapGalaxy;
        loadManager.TryLoadSceneAsync(sceneDB.Map.Scene.RuntimePath);
    }

    private void GoToQuickPlay()
    {
        // A new quick-play panel is built on each press, with FinishDive as its close callback.
        SetDive(true);
        depthPanel = quickplayPanelFactory.Create(FinishDive);
        depthPanel.SetActive(true);
    }

    private void GoToDebugMap()
    {
        galaxyManager.PendingGalaxy = galaxyDB.DebugGalaxy;
        loadManager.TryLoadSceneAsync(sceneDB.Map.Scene.RuntimePath);
    }

    private void GoToLiveMap()
    {
        // With no live galaxies this does nothing; otherwise the first entry is used.
        if (galaxyDB.LiveGalaxies.Count > 0)
        {
            galaxyManager.PendingGalaxy = galaxyDB.LiveGalaxies[0];
            loadManager.TryLoadSceneAsync(sceneDB.Map.Scene.RuntimePath);
        }
    }

    public void FinishDive()
    {
        SetDive(false);
        depthPanel.SetActive(false);
    }

    public override void BeforeActivation()
    {
        base.BeforeActivation();

        scrollRect.enabled = false;

        bool forQuickPlayTut = false;
        TutorialBegNavigateToScene navToHome = tracker.GetActiveBeg<TutorialBegNavigateToScene>();
        // When the active tutorial step asks for the menu scene, every play button is made
        // non-interactable.
        if (navToHome != null && navToHome.Scene == sceneDB.Menu)
        {
            forQuickPlayTut = true;
        }

        foreach (NavigablePlayPanelButton pb in allButtons)
        {
            // This canvas-group flag is separate from the Button.interactable flag that SetLocked
            // drives, so a button needs both to respond.
            pb.CanvasGroup.interactable = inventory.AnyCharacterEquipped() && !forQuickPlayTut;
        }

        QuickPlayButton.SetLocked(tracker.ActivePhase.Current != null);
        
        // The event button is locked during any tutorial phase or when there is no live galaxy,
        // and it shines only when unlocked.
        bool lockEventButton = tracker.ActivePhase.Current != null || galaxyDB.LiveGalaxies.Count == 0;
        EventMapButton.SetLocked(lockEventButton);
        EventMapButton.SetShine(!lockEventButton);
        if (galaxyDB.LiveGalaxies.Count > 0)
        {
            eventMapName.text = locHelper.GetLocalizedString(
                galaxyDB.LiveGalaxies[0].LocalizedId, LocalizedTextCategory.content.ToString());
        }

        if (DebugGalaxyButton != null)
        {
            DebugGalaxyButton.SetLocked(tracker.ActivePhase.Current != null);
        }
    }

    public override void AfterActivation()
    {
        scrollRect.enabled = true;

        foreach (NavigablePlayPanelButton pb in allButtons)
        {
            pb.UpdateCachedMoving(false);
        }

        // The progression button is highlighted only when the active tutorial step targets the map
        // scene.
        bool highlight = tracker.GetActiveBeg<TutorialBegNavigateToScene>() != null
            && tracker.GetActiveBeg<TutorialBegNavigateToScene>().Scene == sceneDB.Map;

        galaxyButtonHighlight.UpdateValue(highlight);
    }

    public override void AfterInactivation()
    {
        scrollRect.enabled = false;

        base.AfterInactivation();
    }

    public override void BeforeInactivation()
    {
        base.BeforeInactivation();

        // The watcher is stopped and the buttons are marked as moving, so any finger is removed
        // while the panel leaves. AfterActivation clears the flag again.
        if (scrollMovingRoutine != null)
        {
            StopCoroutine(scrollMovingRoutine);
            scrollMovingRoutine = null;
        }

        foreach (NavigablePlayPanelButton pb in allButtons)
        {
            pb.UpdateCachedMoving(true);
        }
    }

    public void ScrollMoving()
    {
        // Repeated scroll notifications during one movement are ignored while a watcher is
        // running.
        if (scrollMovingRoutine == null && IsFullyActive())
        {
            scrollMovingRoutine = StartCoroutine(WaitForScrollSettled());
        }
    }

    IEnumerator WaitForScrollSettled()
    {
        foreach (NavigablePlayPanelButton pb in allButtons)
        {
            pb.UpdateCachedMoving(true);
        }

        // Polling starts on the next frame, not the frame that reported movement.
        yield return null;

        // The loop ends only once the drag is released and inertia has brought the velocity to
        // exactly zero.
        while (scrollReporter.CurrentlyDragging.Current || scrollRect.velocity.magnitude > 0f)
        {
            yield return null;
        }

        foreach (NavigablePlayPanelButton pb in allButtons)
        {
            pb.UpdateCachedMoving(false);
        }

        scrollMovingRoutine = null;
    }
}
