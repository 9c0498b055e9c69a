/*
 * Shows the focused selectable element in the selection panel: its localized name and info text,
 * its info button, three button sprites, and a main action button. The button's label, look and
 * click listeners follow the element's state and the target slot. FocusOnElement must run first,
 * because it subscribes ConfigureMainButton to the element's onChange and looks up the button
 * parts that method uses. Each listener ConfigureMainButton adds goes into a queue, so the next
 * rebuild can remove it. A pointy finger hint is shown while the highlight is true, the comp is
 * active and the button is enabled.
 */
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util;
using DALRARA.SwitchBlade.Util.Lenses;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class FocusComp : MonoBehaviour
{
    public SelectionPanel SelectionPanel { get { return panel; } }
    public ILens<ISelectableElement> CachedFocus { get { return cachedFocus; } }

    public TextMeshProUGUI FocusNameText;
    public InfoButton FocusInfoButton;
    public Button FocusSelectMainButton;
    private Animator mainButtonAnimator;
    private Image mainButtonIconNormal;
    private Image mainButtonIconPressed;
    private Image mainButtonIconSelected;
    private Image focusSelectMainButtonBG;
    private TextMeshProUGUI focusSelectMainButtonText;
    public TextMeshProUGUI FocusSelectInfoText;
    public Transform SecondaryFocusAreaLeft;
    public Transform SecondaryFocusAreaRight;

    public IFocusInfoPanel focusInfoPanel;

    public Animator animator;

    public RectTransform pointyFingerLocation;

    private ILens<ISelectableElement> cachedFocus;
    private IUISlot cachedSlot;

    [SwitchBladeInject]
    private CanvasCameraDepthHandler depthHandler;
    [SwitchBladeInject]
    private SelectableElementAssetService assetService;
    [SwitchBladeInject]
    private SelectionPanel panel;
    [SwitchBladeInject]
    private InventoryUI inventoryUI;
    [SwitchBladeInject]
    private MMMLocalizationHelper localizationHelper;
    [SwitchBladeInject]
    private PointyFinger.Factory pointyFingerFactory;

    private PointyFinger pointyFinger;
    private Coroutine waitToBuildPointyFinger;
    private IObservableValue<bool> isHighlight;

    private bool isActive;
    private bool isDisabled;

    /// <summary>
    /// Holds the listeners this comp added to the main button, so they can be removed without
    /// touching listeners added elsewhere.
    /// </summary>
    private Queue<UnityEngine.Events.UnityAction> cachedActions = new Queue<UnityEngine.Events.UnityAction>();


    public void SetActive(bool setTo)
    {
        isActive = setTo;
        animator.SetBool("Active", isActive);
        UpdatePointyFinger();
    }

    public void FocusOnElement(ILens<ISelectableElement> setIntoFocus, IUISlot currentSlotFocus)
    {
        // Unsubscribes the previous element first. Focusing the same lens again unsubscribes and
        // then resubscribes, so it is never subscribed twice.
        if(cachedFocus != null)
        {
            cachedFocus.Data.onChange -= ConfigureMainButton;
        }

        cachedFocus = setIntoFocus;
        cachedSlot = currentSlotFocus;

        cachedFocus.Data.onChange += ConfigureMainButton;

        // The name key is the element's LocalizationID plus "_name" in the content category. The
        // info text uses the menu category, and both are upper-cased.
        FocusNameText.text = localizationHelper.GetLocalizedString(setIntoFocus.Data.LocalizationID + "_name", LocalizedTextCategory.content.ToString()).ToUpper();
        FocusSelectInfoText.text = localizationHelper.GetLocalizedString(setIntoFocus.Data.InfoLocalizedID, LocalizedTextCategory.menu.ToString()).ToUpper();

        FocusInfoButton.ConfigureInfoSelection(setIntoFocus.Data);

        if (focusSelectMainButtonText == null)
        {
            focusSelectMainButtonText = FocusSelectMainButton.GetComponentInChildren<TextMeshProUGUI>();
        }

        if (focusSelectMainButtonBG == null)
        {
            focusSelectMainButtonBG = FocusSelectMainButton.GetComponent<Image>();
        }

        // A null animator marks that the three icon images have not been looked up yet, so the
        // Find calls run only once.
        if(mainButtonAnimator == null)
        {
            mainButtonIconNormal = FocusSelectMainButton.transform.Find("ImageNormal").GetComponent<Image>();
            mainButtonIconPressed = FocusSelectMainButton.transform.Find("ImagePressed").GetComponent<Image>();
            mainButtonIconSelected = FocusSelectMainButton.transform.Find("ImageSelected").GetComponent<Image>();
            mainButtonAnimator = FocusSelectMainButton.GetComponent<Animator>();
        }

        mainButtonIconNormal.sprite = assetService.GetSelectionButtonNormal(setIntoFocus.Data);
        mainButtonIconPressed.sprite = assetService.GetSelectionButtonPressed(setIntoFocus.Data);
        mainButtonIconSelected.sprite = assetService.GetSelectionButtonSelected(setIntoFocus.Data);

        ConfigureMainButton();

        focusInfoPanel.ConfigurePanel(setIntoFocus.Data);
    }

    private void ConfigureMainButton()
    {
        //clear my cached actions on the main button
        while(cachedActions.Count > 0)
        {
            FocusSelectMainButton.onClick.RemoveListener(cachedActions.Dequeue());
        }

        bool hasMainButton = false;
        isDisabled = false;
        bool isSelected = false;

        UnityEngine.Events.UnityAction localAct = null;

        // With no target slot, the button and the info text stay hidden, and only the
        // equipped-status listener below is added.
        if (cachedSlot != null)
        {
            hasMainButton = true;
            //check for override cases
            FocusButtonOverride focusOverride = cachedFocus.Data.GetMainFocusButtonOverride();
            // An override comes first. When it is valid, clicks rebuild the panel and then run the
            // override action. When it is not valid, the button shows as disabled. The button is
            // marked Selected in both cases.
            if(focusOverride != null)
            {
                focusSelectMainButtonText.text = focusOverride.ButtonName.ToUpper();
                bool isValid = focusOverride.IsCurrentlyValid.Invoke();

                if (isValid)
                {
                    //rebuild panel after this all
                    localAct = delegate { RebuildPanelDuringUnlockSequence(cachedFocus.Data); };
                    FocusSelectMainButton.onClick.AddListener(localAct);
                    cachedActions.Enqueue(localAct);

                    //override action
                    localAct = delegate { focusOverride.Action.Invoke(panel, null); };
                    FocusSelectMainButton.onClick.AddListener(localAct);
                    cachedActions.Enqueue(localAct);
                }

                isDisabled = !isValid;
                isSelected = true;
            }
            else if (cachedFocus.Data.InUse)
            {
                bool elementInUseInThisSlotSiblings = CheckElementInUseInThisSlotSiblings(cachedSlot, cachedFocus.Data);

                // An in-use element that cannot be removed shows only its equip label, disabled.
                if (!cachedFocus.Data.IsRemovable)
                {
                    focusSelectMainButtonText.text = localizationHelper.GetLocalizedString(cachedFocus.Data.EquipLocalizedID, LocalizedTextCategory.menu.ToString()).ToUpper();
                    isDisabled = true;
                }
                else if (!cachedFocus.Data.IsSwappable || cachedSlot.Element == null || cachedSlot.Element == cachedFocus || (cachedSlot.Element != cachedFocus && !elementInUseInThisSlotSiblings))
                {
                    focusSelectMainButtonText.text = localizationHelper.GetLocalizedString(cachedFocus.Data.UnequipLocalizedID, LocalizedTextCategory.menu.ToString()).ToUpper();

                    localAct = delegate { RemoveElement(cachedFocus.Data); };
                    FocusSelectMainButton.onClick.AddListener(localAct);
                    cachedActions.Enqueue(localAct);

                    localAct = delegate { panel.FocusOnElement(cachedFocus); };
                    FocusSelectMainButton.onClick.AddListener(localAct);
                    cachedActions.Enqueue(localAct);

                    localAct = delegate { panel.UpdateTutorialState(); };
                    FocusSelectMainButton.onClick.AddListener(localAct);
                    cachedActions.Enqueue(localAct);

                    isSelected = true;
                }
                else
                {
                    focusSelectMainButtonText.text = localizationHelper.GetLocalizedString("panel_selection_generic_swap", LocalizedTextCategory.menu.ToString()).ToUpper();

                    localAct = delegate { SwapElements(cachedFocus.Data, cachedSlot); };
                    FocusSelectMainButton.onClick.AddListener(localAct);
                    cachedActions.Enqueue(localAct);

                    localAct = delegate { panel.FocusOnElement(cachedFocus); };
                    FocusSelectMainButton.onClick.AddListener(localAct);
                    cachedActions.Enqueue(localAct);
                }
            }
            else if((!cachedFocus.Data.IsRemovable && cachedSlot.Element != null) || !cachedFocus.Data.ValidateSubCategory(cachedSlot))
            {
                focusSelectMainButtonText.text = localizationHelper.GetLocalizedString(cachedFocus.Data.EquipLocalizedID, LocalizedTextCategory.menu.ToString()).ToUpper();
                isDisabled = true;
            }
            else
            {
                focusSelectMainButtonText.text = localizationHelper.GetLocalizedString(cachedFocus.Data.EquipLocalizedID, LocalizedTextCategory.menu.ToString()).ToUpper();

                // Listeners run in the order they were added, so equipping clears the slot, sets
                // the element, then refocuses.
                localAct = delegate { cachedSlot.SetElement(null); };
                FocusSelectMainButton.onClick.AddListener(localAct);
                cachedActions.Enqueue(localAct);

                localAct = delegate { cachedSlot.SetElement(cachedFocus); };
                FocusSelectMainButton.onClick.AddListener(localAct);
                cachedActions.Enqueue(localAct);

                localAct = delegate { panel.FocusOnElement(cachedFocus); };
                FocusSelectMainButton.onClick.AddListener(localAct);
                cachedActions.Enqueue(localAct);
            }
        }

        mainButtonAnimator.SetBool("Override", isDisabled);
        mainButtonAnimator.SetBool("Selected", isSelected);

        // Added in every case and last, so the equipped status refreshes after any action above.
        localAct = delegate { panel.UpdateEquippedStatus(); };
        FocusSelectMainButton.onClick.AddListener(localAct);
        cachedActions.Enqueue(localAct);

        FocusSelectMainButton.gameObject.SetActive(hasMainButton);
        FocusSelectInfoText.transform.parent.gameObject.SetActive(hasMainButton);

        // Run again because isDisabled may have changed.
        UpdatePointyFinger();
    }

    private void RemoveElement(ISelectableElement focusedElement)
    {
        // Finds the slot that actually holds the element by instance ID; it may not be cachedSlot.
        IUISlot currentFocusActualSlot = inventoryUI.GetWrappedSlottedItem(focusedElement.InstanceID);
        currentFocusActualSlot.SetElement(null);
    }

    private void SwapElements(ISelectableElement focusedElement, IUISlot currentSlot)
    {
        // Saved first because the next SetElement replaces it. If slot A holds X and the focused Y
        // sits in B, A gets Y and B gets X.
        ILens<ISelectableElement> slottedElement = currentSlot.Element;

        IUISlot currentFocusActualSlot = inventoryUI.GetWrappedSlottedItem(focusedElement.InstanceID);

        currentSlot.SetElement(currentFocusActualSlot.Element);
        currentFocusActualSlot.SetElement(slottedElement);
    }

    public void RebuildPanelDuringUnlockSequence(ISelectableElement crystal)
    {
        StartCoroutine(DoRebuildPanelDuringUnlockSequence(crystal));
    }

    IEnumerator DoRebuildPanelDuringUnlockSequence(ISelectableElement crystal)
    {
        // Holds the selection slot until layer 0 of the panel animator is in
        // SelectionPanelSequenceOut, then releases it and reconfigures the selection.
        Lens holdLens = panel.SelectionSlot.RequestHold();
        while(!panel.PanelAnimator.GetCurrentAnimatorStateInfo(0).IsName("SelectionPanelSequenceOut"))
        {
            yield return null;
        }
        holdLens.Finish();
        panel.ReconfigureSelection();
    }

    private bool CheckElementInUseInThisSlotSiblings(IUISlot fromSlot, ISelectableElement thisElement)
    {
        // Walks PreviousSlot links back until there are none or the next one is fromSlot, then
        // walks NextSlot forward, stopping before fromSlot, and compares by InstanceID. In a ring
        // A→B→C→A checked from B, the walk back stops at C, and C then A are checked, never B.
        IUISlot possibleRootSlot = fromSlot;

        while(possibleRootSlot.PreviousSlot != null && possibleRootSlot.PreviousSlot != fromSlot)
        {
            possibleRootSlot = possibleRootSlot.PreviousSlot;
        }

        IUISlot checkingSlot = possibleRootSlot;

        if(checkingSlot.NextSlot != fromSlot && checkingSlot.Element != null && checkingSlot.Element.Data.InstanceID == thisElement.InstanceID)
        {
            return true;
        }

        while(checkingSlot.NextSlot != null && checkingSlot.NextSlot != fromSlot)
        {
            checkingSlot = checkingSlot.NextSlot;
            if (checkingSlot.Element != null && checkingSlot.Element.Data.InstanceID == thisElement.InstanceID)
            {
                return true;
            }
        }

        return false;
    }

    public void CleanPanel()
    {
        // Returns the info panel to its pool and stops following the highlight before clearing the
        // focus.
        if(focusInfoPanel != null)
        {
            focusInfoPanel.ReturnToPool();
            focusInfoPanel = null;
        }

        if(isHighlight != null)
        {
            isHighlight.OnValueChanged -= UpdatePointyFinger;
            isHighlight = null;
        }

        ClearCache();
    }

    public void ClearCache()
    {
        // After this, changes to the element no longer rebuild the button.
        if (cachedFocus != null)
        {
            cachedFocus.Data.onChange -= ConfigureMainButton;
            cachedFocus = null;
        }

        if(cachedSlot != null)
        {
            cachedSlot = null;
        }
    }

    public void ConfigureHighlight(IObservableValue<bool> toObservable)
    {
        if(isHighlight != null)
        {
            isHighlight.OnValueChanged -= UpdatePointyFinger;
        }

        // Evaluated before subscribing, so passing null removes any finger or pending build.
        isHighlight = toObservable;

        UpdatePointyFinger();

        if(isHighlight != null)
        {
            isHighlight.OnValueChanged += UpdatePointyFinger;
        }
    }

    private void UpdatePointyFinger()
    {
        // When highlighted but inactive or disabled, a pending build is cancelled if there is one;
        // otherwise an existing finger is ended. Without a highlight, both are removed.
        if(isHighlight != null && isHighlight.Current)
        {
            if(isActive && !isDisabled)
            {
                // Both checks keep a second finger or a second build from starting.
                if(pointyFinger == null && waitToBuildPointyFinger == null)
                {
                    waitToBuildPointyFinger = StartCoroutine(SetupPointyFinger());
                }
            }
            else if(waitToBuildPointyFinger != null)
            {
                StopCoroutine(waitToBuildPointyFinger);
                waitToBuildPointyFinger = null;
            }
            else if(pointyFinger != null)
            {
                pointyFinger.EndPointyFinger();
                pointyFinger = null;
            }
        }
        else
        {
            if(pointyFinger != null)
            {
                pointyFinger.EndPointyFinger();
                pointyFinger = null;
            }

            if(waitToBuildPointyFinger != null)
            {
                StopCoroutine(waitToBuildPointyFinger);
                waitToBuildPointyFinger = null;
            }
        }
    }

    IEnumerator SetupPointyFinger()
    {
        // Waits until layer 0 of this animator is in SelectionPanelFocusCompActive before creating
        // the finger.
        while (!animator.GetCurrentAnimatorStateInfo(0).IsName("SelectionPanelFocusCompActive"))
        {
            yield return null;
        }
        
        pointyFinger = pointyFingerFactory.Create(depthHandler.Canvas.worldCamera, pointyFingerLocation, depthHandler.Layer + 1);
        pointyFinger.OverrideRotationAndScale(-100f, new Vector3(-1f, 1f, 1f));

        // Cleared only once the finger exists, so UpdatePointyFinger sees either a pending build
        // or a finger.
        waitToBuildPointyFinger = null;
    }
}
