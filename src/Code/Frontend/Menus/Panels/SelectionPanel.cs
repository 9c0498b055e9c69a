/*
 * A pooled menu panel that lets the player browse a list of selectable elements, sort them, open
 * one in a focus view, and step between linked slots. The nested Factory claims an instance from
 * the pool and pushes it onto the navigation controller. It then binds the instance to the slot
 * and element list from a SelectionPanelInfo, builds the sorting metric list and applies the
 * default sort, which lays out SelectionButtons across the columns. Reconfiguration, focusing,
 * slot stepping and the tutorial coroutines all read and write the shared fields activeButtons,
 * currentSlotFocus, currentElementFocus and sortingMetrics. The lifecycle overrides toggle
 * scrolling and the buttons' moving cache, and CleanPanel tears everything down before releasing
 * the panel back to the pool.
 */
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util;
using DALRARA.SwitchBlade.Util.Lenses;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using TMPro;

/// <summary>
/// SelectionPanel shows the element in the provided slot so the user can see its current state.
/// The inventory area is filled with SelectionButtons, listed based on the selected sorting metric.
/// </summary>
public class SelectionPanel : DepthPanel, IEmptySlotProvider {

    [Header("Selection Components")]
    public GameObject CurrentSelectionArea;

    /// <summary>
    /// Shows whichever slot currentSlotFocus points at. Create and the slot step methods reassign
    /// LinkedSlot and subscribe UpdateSelectionState to that slot's SlotChanged event.
    /// </summary>
    public FillableSlot SelectionSlot;
    /// <summary>
    /// UpdateSelectionState rebuilds this button's click handler. Clicking it focuses the element
    /// currently in the slot, and the button is non-interactable while the slot is empty.
    /// </summary>
    public ObservableButton SelectionFocusButton;
    /// <summary>
    /// Shown only when a previous slot exists and that slot is not a UIWeaponSlot whose WeaponType
    /// is disabled or permanent.
    /// </summary>
    public Button DecrementSelectionSlot;
    /// <summary>
    /// Shown only when a next slot exists and that slot is not a UIWeaponSlot whose WeaponType is
    /// disabled or permanent.
    /// </summary>
    public Button IncrementSelectionSlot;
    /// <summary>
    /// Receives the "Bounce" trigger each time UpdateSelectionState finds an element in the slot.
    /// </summary>
    public Animator SelectionAvatarComp;

    [Header("Collection Info Components")]

    public TextMeshProUGUI CollectionInfoCountText;
    /// <summary>
    /// Factory.Instantiate wires this to IncrementSortingMetric, and its child text label shows the
    /// current metric's name.
    /// </summary>
    public Button SortButton;

    /// <summary>
    /// Looked up in Initialized among SortButton's children; SetSortingMetric writes the
    /// upper-cased localized metric name into it.
    /// </summary>
    private TextMeshProUGUI sortText;

    /// <summary>
    /// Index into sortingMetrics; IncrementSortingMetric wraps it back to 0 after the last entry.
    /// </summary>
    private int currentSortIndex;

    [Header("Collection Components")]
    public List<Transform> SelectionColumns;
    public SelectionButton SelectionButtonTemplate;
    public ScrollRect ScrollRect;
    /// <summary>
    /// WaitForScrollSettled polls its CurrentlyDragging value to decide when scrolling has stopped.
    /// </summary>
    public ScrollRectReporter scrollReporter;

    public RectTransform BreadcrumbPanelArea;

    [Header("Focus Components")]
    public FocusComp focusComp;

    #region Injected

    /// <summary>
    /// Used only when the sorted list needs more buttons than activeButtons already holds.
    /// </summary>
    [SwitchBladeInject] private SelectionButton.Factory selectionButtonFactory;
    [SwitchBladeInject] private PoolingService pool;

    /// <summary>
    /// The full unsorted list from SelectionPanelInfo. Each sort builds and filters a separate list
    /// from it. BeforeInactivation flags every entry as old, and CleanPanel calls Finish on each.
    /// </summary>
    private IList<ILens<ISelectableElement>> allElements;

    /// <summary>
    /// Builds a configured SelectionPanel from a SelectionPanelInfo, reusing pooled instances.
    /// </summary>
    public class Factory : IFactory<SelectionPanelInfo, SelectionPanel> {
        [SwitchBladeInject] private BackButton.Factory backButtonFactory;

        [SwitchBladeInject] private SelectionSortingByNew byNew;
        [SwitchBladeInject] private SelectionSortingByStarRating byStarRating;
        [SwitchBladeInject] private PanelNavigationController navController;
        [SwitchBladeInject] private SelectableElementAssetService prefabService;

        [SwitchBladeInject] private BreadcrumbPanel.Factory breadcrumbPanelFactory;

        private IInstantiator instantiator;
        private PoolingService pool;
        private Transform poolRoot;

        /// <summary>
        /// Warms the pool with one instance up front. The transform passed as test becomes
        /// poolRoot, the parent handed to pool.Claim.
        /// </summary>
        public Factory(PoolingService pool, IInstantiator instantiator, Transform test) {
            this.pool = pool;
            this.instantiator = instantiator;
            this.poolRoot = test;
            pool.Warm(Instantiate, 1);
        }

        /// <summary>
        /// Serves as the pool's creation callback. The button listeners are attached here rather
        /// than in Create, so they are added when an instance is built, not on every Create call.
        /// </summary>
        public SelectionPanel Instantiate() {
            SelectionPanel toReturn = instantiator.InstantiatePrefabResourceForComponent<SelectionPanel>("Prefabs/UI/SelectionPanel");
            toReturn.SortButton.onClick.AddListener(() => toReturn.IncrementSortingMetric());
            toReturn.DecrementSelectionSlot.onClick.AddListener(() => toReturn.DecrementSlotSelection());
            toReturn.IncrementSelectionSlot.onClick.AddListener(() => toReturn.IncrementSlotSelection());
            return toReturn;
        }

        public SelectionPanel Create(SelectionPanelInfo info) {
            // SetParent(null) detaches the claimed panel from the pool root so it lives at the
            // scene root.
            SelectionPanel toReturn = pool.Claim(Instantiate, poolRoot);
            toReturn.transform.SetParent(null);

            navController.PushDepthPanel(toReturn);

            toReturn.onCancel = info.onClose;
            // The back button pops this panel through the navigation controller.
            toReturn.backButton = backButtonFactory.Create(navController.PopPanel, navController.GetHighlight());

            toReturn.allElements = info.forElements;
            toReturn.emptySlotProfile = info.emptyProfile;

            // initialFocus may be null; in that case the current-selection area is hidden and no
            // SlotChanged subscription is made.
            toReturn.SelectionSlot.LinkedSlot = info.initialFocus;
            toReturn.SelectionSlot.Active = true;
            toReturn.currentSlotFocus = info.initialFocus;

            if (info.initialFocus != null) {
                toReturn.CurrentSelectionArea.SetActive(true);
                toReturn.SelectionSlot.LinkedSlot.SlotChanged += toReturn.UpdateSelectionState;
                toReturn.UpdateSelectionState();
                UIWeaponSlot weaponNextSlot = info.initialFocus.NextSlot as UIWeaponSlot;
                bool hasNextWeaponType = weaponNextSlot != null;
                // Example: if the next slot is a UIWeaponSlot with WeaponType.permanent, the arrow
                // is hidden; if it is any non-weapon slot, the arrow is shown.
                toReturn.IncrementSelectionSlot.gameObject.SetActive(info.initialFocus.NextSlot != null && (hasNextWeaponType ? weaponNextSlot.WeaponType != WeaponType.disabled && weaponNextSlot.WeaponType != WeaponType.permanent : true));
                UIWeaponSlot weaponPreviousSlot = info.initialFocus.PreviousSlot as UIWeaponSlot;
                bool hasPrevWeaponType = weaponPreviousSlot != null;
                toReturn.DecrementSelectionSlot.gameObject.SetActive(info.initialFocus.PreviousSlot != null && (hasPrevWeaponType ? weaponPreviousSlot.WeaponType != WeaponType.disabled && weaponPreviousSlot.WeaponType != WeaponType.permanent : true));
            }
            else {
                toReturn.CurrentSelectionArea.SetActive(false);
            }

            if (info.breadcrumbListeners != null && info.breadcrumbListeners.Count > 0) {
                toReturn.breadcrumbPanel = breadcrumbPanelFactory.Create(toReturn.BreadcrumbPanelArea, info.breadcrumbListeners);
            }

            // Star rating is always available. byNew is put in front only when some element is
            // new.
            toReturn.sortingMetrics = new List<ISelectionSortingMetric> {
                byStarRating
            };

            bool hasNew = false;
            // hasNew ends up true if any element IsNew; an empty list leaves it false.
            for(int i = 0; i < info.forElements.Count; i++) {
                hasNew = hasNew || info.forElements[i].Data.IsNew;
            }

            if (hasNew) {
                // This overwrites the caller's default, so whenever new elements exist the panel
                // opens sorted by newness.
                info.defaultMetric = byNew;
                toReturn.sortingMetrics.Insert(0, byNew);
            }

            // Example: with no new elements and additional metrics [X] whose default is X, the
            // list is [star rating, X] and defaultIndex becomes 1.
            if (info.additionalSortingMetrics != null) {
                toReturn.sortingMetrics.AddRange(info.additionalSortingMetrics);
            }

            int defaultIndex = 0;

            if (info.defaultMetric != null) {
                // The loop does not break, so the last match wins. A default missing from the list
                // leaves the index at 0.
                for (int i = 0; i < toReturn.sortingMetrics.Count; i++) {
                    if (toReturn.sortingMetrics[i] == info.defaultMetric) {
                        defaultIndex = i;
                    }
                }
            }

            // Must run after sortingMetrics is filled, because it indexes that list and builds the
            // buttons.
            toReturn.SetSortingMetric(defaultIndex);

            // The info panel is seeded from the first element in the unsorted list, and only when
            // the list is non-empty.
            if(info.forElements.Count > 0) {
                toReturn.focusComp.focusInfoPanel = prefabService.CreateFocusInfoPanel(info.forElements[0].Data, toReturn.focusComp);
            }

            // Runs after the buttons exist so FocusOnElement can mark the matching button as
            // selected.
            if (info.initialFocus != null && info.initialFocus.Element != null) {
                toReturn.FocusOnElement(info.initialFocus.Element);
            }

            // The tutorial starts last, once the buttons, slot and focus are in place for it to
            // highlight.
            toReturn.tutorialReq = info.tutorialReq;
            toReturn.UpdateTutorialState();

            return toReturn;
        }
    }
    #endregion

    public EmptySlotProfile EmptySlotProfile => emptySlotProfile;
    public BackButton BackButton => backButton;

    protected override void Initialized() {
        // The top padding is the HUD top margin rounded to an integer minus 75, e.g. a 200 margin
        // gives 125.
        MainPanelMargins.padding.top = Mathf.RoundToInt(UserInterfaceConstants.GameHUDTopMargin) - 75;
        sortText = SortButton.transform.GetComponentInChildren<TextMeshProUGUI>();
        // The template is sent back to the pool at setup.
        SelectionButtonTemplate.ReturnToPool();
    }

    /// <summary>
    /// Dereferences currentSlotFocus, so it expects a slot to be set. Existing listeners are
    /// removed before adding, so repeated SlotChanged events don't stack click handlers.
    /// </summary>
    public void UpdateSelectionState() {
        if(currentSlotFocus.Element == null) {
            SelectionFocusButton.interactable = false;
            SelectionFocusButton.onClick.RemoveAllListeners();
        } else {
            SelectionFocusButton.interactable = true;
            SelectionFocusButton.onClick.RemoveAllListeners();
            SelectionFocusButton.onClick.AddListener(() => FocusOnElement(currentSlotFocus.Element));
            SelectionAvatarComp.SetTrigger("Bounce");
        }
    }

    #region Private vars

    /// <summary>
    /// After ReconfigureSelection, entry i displays toSort[i]; the buttons are reused in place
    /// across re-sorts.
    /// </summary>
    private List<SelectionButton> activeButtons = new List<SelectionButton>();

    private List<ISelectionSortingMetric> sortingMetrics;

    /// <summary>
    /// Null when the panel was opened without an initial slot.
    /// </summary>
    private IUISlot currentSlotFocus;
    /// <summary>
    /// Null while the focus panel is closed. ReconfigureSelection compares it to lenses by
    /// reference.
    /// </summary>
    private ILens<ISelectableElement> currentElementFocus;
    private EmptySlotProfile emptySlotProfile;

    #endregion

    #region Injected

    [SwitchBladeInject] private GameConstantsScriptable gameConstants;
    [SwitchBladeInject] private SelectableElementAssetService prefabService;
    [SwitchBladeInject] private CanvasCameraDepthHandler depthHandler;

    private Coroutine scrollMovingRoutine;

    #endregion

    private interface IComparableGenerator {
        ISelectionSortingMetric CreateComparable(ISelectableElement e);
    }

    /// <summary>
    /// Closes the Focused Element panel and clears cached information.
    /// </summary>
    public void CloseFocusPanel() {
        currentElementFocus = null;
        focusComp.ClearCache();
        foreach (SelectionButton button in activeButtons) {
            button.SetSelected(false);
        }
        focusComp.SetActive(false);
    }

    /// <summary>
    /// Buttons are matched by InstanceID rather than lens reference, so the right button lights up
    /// even when a different lens instance for the same element is passed.
    /// </summary>
    public void FocusOnElement(ILens<ISelectableElement> setIntoFocus) {
        currentElementFocus = setIntoFocus;
        foreach (SelectionButton button in activeButtons) {
            button.SetSelected(button.ReferenceElement.InstanceID == currentElementFocus.Data.InstanceID);
        }
        focusComp.FocusOnElement(setIntoFocus, currentSlotFocus);
        focusComp.SetActive(true);
    }

    /// <summary>
    /// Once activation finishes, buttons stop treating themselves as moving and scrolling is
    /// re-enabled, undoing BeforeActivation.
    /// </summary>
    public override void AfterActivation() {
        base.AfterActivation();
        foreach (SelectionButton button in activeButtons) {
            button.UpdateCachedMoving(false);
        }
        this.ScrollRect.enabled = true;
    }

    /// <summary>
    /// During the activation transition, buttons are told they are moving and scrolling is
    /// disabled.
    /// </summary>
    public override void BeforeActivation() {
        base.BeforeActivation();
        foreach (SelectionButton button in activeButtons) {
            button.UpdateCachedMoving(true);
        }
        ScrollRect.enabled = false;
    }

    public override void BeforeInactivation() {
        base.BeforeInactivation();
        ScrollRect.enabled = false;
        CloseFocusPanel();

        // Clears the new flag on every element before breadcrumb totals are recomputed below, so
        // the totals see the updated flags. A later panel on the same elements adds byNew only if
        // something is flagged new again.
        foreach (ILens<ISelectableElement> element in allElements) {
            element.Data.FlagAsOld();
        }

        foreach(SelectionButton button in activeButtons) {
            button.UpdateCachedMoving(true);
        }
        breadcrumbManager.UpdateTotals();
    }

    public override void AfterInactivation() {
        base.AfterInactivation();
        // The inventory is written to the save file only after the panel has fully gone inactive.
        inventory.WriteToSaveFile();
    }

    /// <summary>
    /// Tears down in order: finish lenses, return buttons, close focus, unsubscribe from the slot,
    /// return the breadcrumb panel, stop any tutorial, and finally release this panel to the pool
    /// so it can be claimed again.
    /// </summary>
    public override void CleanPanel() {
        base.CleanPanel();

        foreach (ILens<ISelectableElement> element in allElements) {
            element.Finish();
        }

        // Buttons are removed from the end so each removal does not shift the remaining entries.
        while (activeButtons.Count > 0) {
            SelectionButton button = activeButtons[activeButtons.Count - 1];
            activeButtons.Remove(button);
            button.ReturnToPool();
        }

        if (backButton != null) {
            backButton = null;
        }

        CloseFocusPanel();

        focusComp.CleanPanel();
        SelectionSlot.Active = false;
        if (currentSlotFocus != null) {
            currentSlotFocus.SlotChanged -= UpdateSelectionState;
        }
        SelectionFocusButton.interactable = false;
        SelectionFocusButton.onClick.RemoveAllListeners();

        if (breadcrumbPanel != null) {
            breadcrumbPanel.ReturnToPool();
            breadcrumbPanel = null;
        }

        if(tutorialCoroutine != null) {
            StopCoroutine(tutorialCoroutine);
            tutorialCoroutine = null;
        }

        pool.Release(this);
    }

    /// <summary>
    /// Increments the sorting metric. Loops to the top of the valid sorting metrics when it reaches the end of the list.
    /// </summary>
    public void IncrementSortingMetric() {
        // Example: with 3 metrics at index 2, the index becomes 3 and wraps to 0.
        currentSortIndex++;
        if (currentSortIndex >= sortingMetrics.Count) {
            currentSortIndex = 0;
        }
        SetSortingMetric(currentSortIndex);
    }

    /// <summary>
    /// Sets the sorting metric to the given index.
    /// </summary>
    public void SetSortingMetric(int setTo) {
        // Initialize is called before the sort text is touched; sortText itself is only assigned
        // in Initialized.
        Initialize();
        currentSortIndex = setTo;
        ReconfigureSelection(sortingMetrics[currentSortIndex]);

        sortText.text = localizationHelper.GetLocalizedString(sortingMetrics[currentSortIndex].LocalizedId, LocalizedTextCategory.menu.ToString()).ToUpper();
    }

    /// <summary>
    /// Reconfigures the selection to the current sort index. Useful when a request is received for elements
    /// to be added or removed elsewhere.
    /// </summary>
    public void ReconfigureSelection() {
        // Re-runs the sort with the current metric, e.g. after elements are added or removed.
        ReconfigureSelection(sortingMetrics[currentSortIndex]);
    }

    /// <summary>
    /// Reconfigures the selection to the given sorting criteria.
    /// </summary>
    private void ReconfigureSelection(ISelectionSortingMetric sortable) {
        // The metric returns a list separate from allElements. RemoveAll drops any element whose
        // InstanceID no longer exists in the inventory.
        List<ILens<ISelectableElement>> toSort = sortable.GetSortedElements(allElements, currentSlotFocus);
        toSort.RemoveAll(c => !inventory.IsExistingInstance(c.Data.InstanceID));

        // Surplus buttons are trimmed from the end so the remaining ones line up with toSort
        // indices, e.g. 10 buttons for 7 elements returns the last 3.
        while (activeButtons.Count > toSort.Count) {
            SelectionButton button = activeButtons[activeButtons.Count - 1];
            activeButtons.Remove(button);
            button.ReturnToPool();
        }

        for (int i = 0; i < toSort.Count; i++) {
            // selection is declared inside the loop, so each listener below captures its own lens.
            ILens<ISelectableElement> selection = toSort[i];
            SelectionButton button = null;
            if (activeButtons.Count <= i) {
                button = selectionButtonFactory.Create(selection.Data, depthHandler, selection.Data.ValidateSubCategory(currentSlotFocus));
                activeButtons.Add(button);
            }
            else {
                button = activeButtons[i];
                button.Configure(selection.Data, depthHandler, selection.Data.ValidateSubCategory(currentSlotFocus));
            }
            // Passing false keeps the button's local layout rather than its world position; the
            // scale is then reset to one.
            button.transform.SetParent(SelectionColumns[i % SelectionColumns.Count], false);
            button.transform.localScale = Vector3.one;

            button.AddListener(() => FocusOnElement(selection));
            button.SetSelected(selection == currentElementFocus);
        }
        // Shows the visible count over the collection limit in TextMeshPro monospacing, e.g. 7
        // elements with a limit of 100 reads 7/100.
        CollectionInfoCountText.text = "<mspace=2em>" + toSort.Count + "/" + gameConstants.CollectionCountLimit + "</mspace>";

        // Closes the focus view when the focused element is no longer listed, including when
        // nothing was focused.
        if (!toSort.Contains(currentElementFocus)) {
            CloseFocusPanel();
        }
    }

    public void UpdateEquippedStatus() {
        foreach (SelectionButton button in activeButtons) {
            button.UpdateEquippedStatus();
        }
    }

    /// <summary>
    /// Expects a current slot with a previous neighbour. It moves the SlotChanged subscription from
    /// the old slot to the new one, refreshes both arrows for the new position, and focuses the
    /// slot's element if it holds one.
    /// </summary>
    public void DecrementSlotSelection() {
        CloseFocusPanel();

        currentSlotFocus.SlotChanged -= UpdateSelectionState;
        currentSlotFocus = currentSlotFocus.PreviousSlot;
        SelectionSlot.LinkedSlot = currentSlotFocus;
        SelectionSlot.LinkedSlot.SlotChanged += UpdateSelectionState;
        UpdateSelectionState();

        UIWeaponSlot weaponNextSlot = currentSlotFocus.NextSlot as UIWeaponSlot;
        bool hasNextWeaponType = weaponNextSlot != null;
        IncrementSelectionSlot.gameObject.SetActive(currentSlotFocus.NextSlot != null
            &&
            (hasNextWeaponType ? weaponNextSlot.WeaponType != WeaponType.disabled && weaponNextSlot.WeaponType != WeaponType.permanent : true));
        UIWeaponSlot weaponPreviousSlot = currentSlotFocus.PreviousSlot as UIWeaponSlot;
        bool hasPrevWeaponType = weaponPreviousSlot != null;
        DecrementSelectionSlot.gameObject.SetActive(currentSlotFocus.PreviousSlot != null
            &&
            (hasPrevWeaponType ? weaponPreviousSlot.WeaponType != WeaponType.disabled && weaponPreviousSlot.WeaponType != WeaponType.permanent : true));
        if(currentSlotFocus.Element != null) {
            FocusOnElement(currentSlotFocus.Element);
        }
    }

    /// <summary>
    /// Mirror of DecrementSlotSelection that moves to the next slot instead.
    /// </summary>
    public void IncrementSlotSelection() {
        CloseFocusPanel();

        currentSlotFocus.SlotChanged -= UpdateSelectionState;
        currentSlotFocus = currentSlotFocus.NextSlot;
        SelectionSlot.LinkedSlot = currentSlotFocus;
        SelectionSlot.LinkedSlot.SlotChanged += UpdateSelectionState;
        UpdateSelectionState();

        UIWeaponSlot weaponNextSlot = currentSlotFocus.NextSlot as UIWeaponSlot;
        bool hasNextWeaponType = weaponNextSlot != null;
        IncrementSelectionSlot.gameObject.SetActive(currentSlotFocus.NextSlot != null
            &&
            (hasNextWeaponType ? weaponNextSlot.WeaponType != WeaponType.disabled && weaponNextSlot.WeaponType != WeaponType.permanent : true));

        UIWeaponSlot weaponPreviousSlot = currentSlotFocus.PreviousSlot as UIWeaponSlot;
        bool hasPrevWeaponType = weaponPreviousSlot != null;
        DecrementSelectionSlot.gameObject.SetActive(currentSlotFocus.PreviousSlot != null
            &&
            (hasPrevWeaponType ? weaponPreviousSlot.WeaponType != WeaponType.disabled && weaponPreviousSlot.WeaponType != WeaponType.permanent : true));
        if (currentSlotFocus.Element != null) {
            FocusOnElement(currentSlotFocus.Element);
        }
    }

    /// <summary>
    /// Only one settle watcher runs at a time; calls made while it is running are ignored.
    /// </summary>
    public void ScrollMoving() {
        if(scrollMovingRoutine == null) {
            scrollMovingRoutine = StartCoroutine(WaitForScrollSettled());
        }
    }

    /// <summary>
    /// Marks every button as moving and waits at least one frame. It then keeps waiting while a
    /// drag is reported or the scroll velocity is non-zero, and finally clears the moving flag and
    /// the routine handle.
    /// </summary>
    private IEnumerator WaitForScrollSettled() {
        foreach (SelectionButton button in activeButtons) {
            button.UpdateCachedMoving(true);
        }
        yield return null;
        while (scrollReporter.CurrentlyDragging.Current || ScrollRect.velocity.magnitude > 0) {
            yield return null;
        }
        foreach (SelectionButton button in activeButtons) {
            button.UpdateCachedMoving(false);
        }
        scrollMovingRoutine = null;
    }

    [SwitchBladeInject] private BreadcrumbManager breadcrumbManager;
    private BreadcrumbPanel breadcrumbPanel;
    [SwitchBladeInject] private Inventory inventory;
    [SwitchBladeInject] private MMMLocalizationHelper localizationHelper;
    private TutorialRequirement tutorialReq;
    private Coroutine tutorialCoroutine;
    /// <summary>
    /// Does nothing without a requirement or while a tutorial is already running. GetType is
    /// compared exactly, so only those two concrete requirement types start a tutorial.
    /// </summary>
    public void UpdateTutorialState() {
        if(tutorialReq == null) {
            return;
        }
        if(tutorialCoroutine != null) {
            return;
        }
        if (tutorialReq.GetType() == typeof(TutorialRequirementEquipNumCharacters)) {
            tutorialCoroutine = StartCoroutine(FillSlotsTutorial(tutorialReq));
        } else if(tutorialReq.GetType() == typeof(TutorialRequirementOpenCrystal)) {
            tutorialCoroutine = StartCoroutine(OpenCrystalTutorial((TutorialRequirementOpenCrystal)tutorialReq));
        }
    }

    /// <summary>
    /// Each frame until the requirement is satisfied, decides which of four highlights to light.
    /// All of them are turned off while the panel is mid-transition.
    /// </summary>
    private IEnumerator OpenCrystalTutorial(TutorialRequirementOpenCrystal req) {
        ObservableStruct<bool> selectionElementHighlight = new ObservableStruct<bool>(false);
        ObservableStruct<bool> selectedAreaHighlight = new ObservableStruct<bool>(false);
        ObservableStruct<bool> focusCompMainButtonHighlight = new ObservableStruct<bool>(false);
        ObservableStruct<bool> goBack = new ObservableStruct<bool>(false);

        SelectionButton selectedButton = null;

        backButton.ConfigureHighlight(goBack);
        SelectionSlot.ConfigureHighlight(selectedAreaHighlight);
        focusComp.ConfigureHighlight(focusCompMainButtonHighlight);

        yield return null;
        while (!req.IsSatisfied.Current) {
            if (!IsFullyActive()) { // no highlights if panel is in transition.
                selectionElementHighlight.UpdateValue(false);
                selectedAreaHighlight.UpdateValue(false);
                focusCompMainButtonHighlight.UpdateValue(false);
                goBack.UpdateValue(false);
                selectedButton = null;
            }
            else {
                // Rescans when no target is chosen or its highlight has been cleared. The first
                // button whose crystal BaseID matches becomes the target, and every other button
                // has its highlight cleared. Each button's element is cast to
                // SelectableCrystalWrapper, so this expects a list of crystals.
                if (selectedButton == null || selectedButton.IsHighlight == null) {
                    selectedButton = null;
                    for (int i = 0; i < activeButtons.Count; i++) {
                        if (selectedButton == null && (activeButtons[i].ReferenceElement as SelectableCrystalWrapper).CrystalInstance.CrystalBase.BaseID == req.CrystalBaseId) {
                            selectedButton = activeButtons[i];
                            selectedButton.ConfigureHighlight(selectionElementHighlight);
                        }
                        else {
                            activeButtons[i].ConfigureHighlight(null);
                        }
                    }
                }
                // With an empty slot, the matching crystal is highlighted until it is focused,
                // then the focus panel's main button is. With a filled slot, the main button is
                // lit when the focus shows the slotted element; otherwise the slot area is lit,
                // and both are lit when nothing is focused.
                if (SelectionSlot.LinkedSlot.Element == null) {
                    if (focusComp.CachedFocus != null) {
                        SelectableCrystalWrapper wrapper = focusComp.CachedFocus.Data as SelectableCrystalWrapper;

                        if (wrapper.CrystalInstance.CrystalBase.BaseID == req.CrystalBaseId) {
                            selectionElementHighlight.UpdateValue(false);
                            focusCompMainButtonHighlight.UpdateValue(true);
                        }
                        else {
                            selectionElementHighlight.UpdateValue(true);
                            focusCompMainButtonHighlight.UpdateValue(false);
                        }
                    }
                    else {
                        selectionElementHighlight.UpdateValue(true);
                        focusCompMainButtonHighlight.UpdateValue(false);
                    }
                    goBack.UpdateValue(false);
                }
                else {
                    if (focusComp.CachedFocus != null) {
                        if(focusComp.CachedFocus.Data.InstanceID == SelectionSlot.LinkedSlot.Element.Data.InstanceID) {
                            selectedAreaHighlight.UpdateValue(false);
                            focusCompMainButtonHighlight.UpdateValue(true);
                        } else {
                            selectedAreaHighlight.UpdateValue(true);
                            focusCompMainButtonHighlight.UpdateValue(false);
                        }
                    } else {
                        selectedAreaHighlight.UpdateValue(true);
                        focusCompMainButtonHighlight.UpdateValue(true);
                    }

                    selectionElementHighlight.UpdateValue(false);
                    goBack.UpdateValue(false);
                }
            }
            yield return null;
        }

        // When the requirement is met, only the back button stays highlighted. The handle is
        // cleared so UpdateTutorialState can start a tutorial again.
        goBack.UpdateValue(true);
        foreach(SelectionButton button in activeButtons) {
            button.ConfigureHighlight(null);
        }
        focusComp.ConfigureHighlight(null);
        SelectionSlot.ConfigureHighlight(null);
        tutorialCoroutine = null;
    }

    /// <summary>
    /// The target is the first button whose element is not InUse, and it is rechosen once that
    /// element becomes InUse. With an empty slot this guides picking an unused element and then the
    /// focus panel's main button; once the slot is filled, it points to the back button.
    /// </summary>
    private IEnumerator FillSlotsTutorial(TutorialRequirement req) {
        ObservableStruct<bool> selectionElementHighlight = new ObservableStruct<bool>(false);
        ObservableStruct<bool> focusCompMainButtonHighlight = new ObservableStruct<bool>(false);
        ObservableStruct<bool> goBack = new ObservableStruct<bool>(false);

        SelectionButton selectedButton = null;

        backButton.ConfigureHighlight(goBack);
        focusComp.ConfigureHighlight(focusCompMainButtonHighlight);

        yield return null;
        while (!req.IsSatisfied.Current) {
            if (selectedButton == null || selectedButton.IsHighlight == null || selectedButton.ReferenceElement.InUse) {
                selectedButton = null;
                for (int i = 0; i < activeButtons.Count; i++) {
                    if (selectedButton == null && !activeButtons[i].ReferenceElement.InUse) {
                        selectedButton = activeButtons[i];
                        selectedButton.ConfigureHighlight(selectionElementHighlight);
                    } else {
                        activeButtons[i].ConfigureHighlight(null);
                    }
                }
            }

            if (SelectionSlot.LinkedSlot.Element == null) {
                if (focusComp.CachedFocus != null) {
                    if (!focusComp.CachedFocus.Data.InUse) {
                        selectionElementHighlight.UpdateValue(false);
                        focusCompMainButtonHighlight.UpdateValue(true);
                    } else {
                        selectionElementHighlight.UpdateValue(true);
                        focusCompMainButtonHighlight.UpdateValue(false);
                    }
                } else {
                    selectionElementHighlight.UpdateValue(true);
                    focusCompMainButtonHighlight.UpdateValue(false);
                }
                goBack.UpdateValue(false);
            } else {
                selectionElementHighlight.UpdateValue(false);
                focusCompMainButtonHighlight.UpdateValue(false);
                goBack.UpdateValue(true);
            }
            yield return null;
        }

        goBack.UpdateValue(true);
        foreach (SelectionButton button in activeButtons) {
            button.ConfigureHighlight(null);
        }
        focusComp.ConfigureHighlight(null);
        tutorialCoroutine = null;
    }
}
