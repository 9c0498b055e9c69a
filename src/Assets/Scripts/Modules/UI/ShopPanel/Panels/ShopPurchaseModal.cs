/*
 * Provides a pooled modal for one shop purchase, with a title, an optional description, a sequence
 * of information panels, avatar slots and a confirm button. Factory.Create claims the single
 * warmed instance, opens it and moves it to the scene root. Opening raises the modal's depth layer
 * above the current maximum, and takes a nav tray lens and a back-button lens. ClosePurchaseModal
 * only raises OnRequestClose. The owner then calls the failure or success close, which animates
 * the modal out, releases the back-button lens and calls ClearModal to return everything borrowed
 * and then the modal itself.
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
using TMPro;
using Zenject;


public class ShopPurchaseModal : SwitchBladeInitializableBehaviour
{
    public class Factory : IFactory<Config, ShopPanelFlow, ShopPurchaseModal>
    {
        private IInstantiator instantiator;
        private PoolingService pool;
        private Transform poolRoot;

        public Factory(IInstantiator instantiator, PoolingService pool, Transform poolRoot)
        {
            this.instantiator = instantiator;
            this.pool = pool;
            this.poolRoot = poolRoot;
            this.pool.Warm<ShopPurchaseModal>(Instantiate, 1);
        }

        /// <summary>
        /// The modal is opened while still under the pool root, and is moved to the scene root only
        /// afterwards.
        /// </summary>
        public ShopPurchaseModal Create(Config scriptable, ShopPanelFlow shopPanel)
        {
            ShopPurchaseModal modal = pool.Claim<ShopPurchaseModal>(Instantiate, poolRoot, Vector3.zero);
            modal.shopPanel = shopPanel;
            modal.OpenPurchaseModal(scriptable);
            modal.transform.SetParent(null);

            return modal;
        }

        private ShopPurchaseModal Instantiate()
        {
            ShopPurchaseModal make = instantiator.InstantiatePrefabResourceForComponent<ShopPurchaseModal>("Prefabs/UI/ShopPurchaseModal");
            return make;
        }
    }

    public class Config
    {
        public List<IFinishableRectContent> InformationPanels;

        public string LocalizedName;
        public string LocalizedDescription;

        public ConfirmableCurrencyPurchaseButton.Config ButtonConfig;

        public List<IAvatarLocator> AvatarLocators;
    }

    public SequencedInfoWindow SequenceInfoWindow;
    public CanvasGroup CanvasGroup;
    public CanvasCameraDepthHandler depthHandler;

    public Animator modalAnimator;

    public RectTransform ConfirmButtonParent;

    public TextMeshProUGUI titleText;
    public TextMeshProUGUI descriptionText;

    public List<RectTransform> AvatarSlots;
    public TextualDescriptorPanel DescriptorPanel;

    [SwitchBladeInject]
    private NavOverlay navOverlay;
    [SwitchBladeInject]
    private IInstantiator instantiator;
    [SwitchBladeInject]
    private CanvasCameraDepthManager depthManager;

    [SwitchBladeInject]
    private MMMLocalizationHelper localizationHelper;
    [SwitchBladeInject]
    private ConfirmableCurrencyPurchaseButton.Factory confirmableButtonFactory;
    [SwitchBladeInject]
    private PoolingService pool;
    [SwitchBladeInject]
    private FillableSlotAvatarSprite.Factory avatarFactory;
    [SwitchBladeInject]
    private BackButtonController backButtonController;
    [SwitchBladeInject]
    private InventoryUI inventoryUI;
    [SwitchBladeInject]
    private RenroRiaScriptableDatabase scriptableDB;

    private NavTrayOverrideLens overrideLens;

    private ShopPanelFlow shopPanel;
    private ConfirmableCurrencyPurchaseButton confirmButton;
    private ShopPurchaseModal.Config currentConfig;
    /// <summary>
    /// Set by HoldModalOpen for minimumTimeBeforeClosable seconds after each open;
    /// ClosePurchaseModal does nothing while it is set.
    /// </summary>
    private bool lockedOpen = false;
    public float minimumTimeBeforeClosable = 0.25f;
    private List<IFillableSlotAvatar> avatars = new List<IFillableSlotAvatar>();

    private Lens hideLens;

    public event Action OnRequestClose;

    protected override void Initialized()
    {
        // Begins non-blocking so the modal catches no input before it is opened.
        CanvasGroup.blocksRaycasts = false;

        DescriptorPanel.Finish();
    }

    public void OpenPurchaseModal(ShopPurchaseModal.Config config)
    {
        Initialize();

        // If the highest layer in use is 4, the modal takes 5 and draws over it; ClearModal resets
        // the layer to 0.
        depthHandler.Layer = depthManager.GetCurrentMaxLayer() + 1;

        titleText.text = config.LocalizedName;
        if (!string.IsNullOrEmpty(config.LocalizedDescription))
        {
            descriptionText.text = config.LocalizedDescription;
            descriptionText.gameObject.SetActive(true);
        }
        else
        {
            descriptionText.gameObject.SetActive(false);
        }

        modalAnimator.SetBool("Active", true);

        currentConfig = config;

        CanvasGroup.alpha = 1.0f;
        CanvasGroup.blocksRaycasts = true;
        CanvasGroup.interactable = true;

        // With no panels, the window is cleared and hidden only if it was active; an already
        // hidden window is left alone.
        if (config.InformationPanels.Count > 0)
        {
            SequenceInfoWindow.gameObject.SetActive(true);
            SequenceInfoWindow.Configure(config.InformationPanels.Select(o => new SequencedInfoWindowContent(o)));
        }
        else if (SequenceInfoWindow.gameObject.activeSelf)
        {
            SequenceInfoWindow.Configure(null);
            SequenceInfoWindow.gameObject.SetActive(false);
        }

        // Configure the confirm button.
        confirmButton = confirmableButtonFactory.Create(config.ButtonConfig, ConfirmButtonParent);

        // A lens left over from an earlier open is finished first, so only one tray request is
        // held at a time.
        if (overrideLens != null)
        {
            overrideLens.Finish();
            overrideLens = null;
        }
        overrideLens = navOverlay.RequestTray(10, false, false);

        // Only indices below AvatarSlots.Count are used. With 3 locators and 2 slots, both slots
        // get avatars and the third locator is ignored. With 1 locator and 3 slots, slot 0 is
        // filled and slots 1 and 2 are hidden.
        int iter = Mathf.Max(config.AvatarLocators.Count, AvatarSlots.Count);
        for (int i = 0; i < iter; i++)
        {
            if (AvatarSlots.Count > i)
            {
                AvatarSlots[i].gameObject.SetActive(config.AvatarLocators.Count > i);
                if (config.AvatarLocators.Count > i)
                {
                    avatars.Add(avatarFactory.Create(config.AvatarLocators[i], AvatarSlots[i]));
                }
            }
        }

        hideLens = backButtonController.RequestLens();

        StartCoroutine(HoldModalOpen());
    }

    /// <summary>
    /// Closes nothing itself, but asks the owner through OnRequestClose, and does nothing if no
    /// handler is attached.
    /// </summary>
    public void ClosePurchaseModal()
    {
        if (lockedOpen)
        {
            return;
        }

        if (OnRequestClose != null)
        {
            OnRequestClose();
        }
    }

    /// <summary>
    /// This path and the success path run regardless of lockedOpen; only ClosePurchaseModal
    /// respects it.
    /// </summary>
    public void ClosePurchaseModalWithFailure()
    {
        StartCoroutine(CloseModalNormally());
    }
    
    public void ClosePurchaseModalWithSuccess()
    {
        StartCoroutine(CloseModalDuringSequence());
    }
    
    /// <summary>
    /// The confirm button and the avatars are returned before the modal is released, so no borrowed
    /// object stays attached to the pooled instance. Avatars are removed from the end of the list
    /// one at a time.
    /// </summary>
    private void ClearModal()
    {
        if (overrideLens != null)
        {
            overrideLens.Finish();
            overrideLens = null;
        }

        if (confirmButton != null)
        {
            confirmButton.ReturnToPool();
            confirmButton = null;
        }
        currentConfig = null;

        depthHandler.Layer = 0;

        CanvasGroup.blocksRaycasts = false;

        SequenceInfoWindow.Configure(null);

        while (avatars.Count > 0)
        {
            IFillableSlotAvatar avatar = avatars[avatars.Count - 1];
            avatars.Remove(avatar);
            avatar.ReturnToPool();
        }

        pool.Release<ShopPurchaseModal>(this);
    }

    private IEnumerator CloseModalNormally()
    {
        modalAnimator.SetBool("Active", false);

        CanvasGroup.interactable = false;
        CanvasGroup.blocksRaycasts = false;

        hideLens.Finish();
        hideLens = null;

        while (!modalAnimator.GetCurrentAnimatorStateInfo(0).IsName("MenuModalInactive"))
        {
            yield return null;
        }

        ClearModal();
    }

    private IEnumerator CloseModalDuringSequence()
    {
        // TransitionOff is set only on this success path, and it is cleared once MenuModalInactive
        // is reached so the next open of the pooled modal starts without it.
        modalAnimator.SetBool("TransitionOff", true);
        modalAnimator.SetBool("Active", false);

        CanvasGroup.interactable = false;
        CanvasGroup.blocksRaycasts = false;

        hideLens.Finish();
        hideLens = null;

        while (!modalAnimator.GetCurrentAnimatorStateInfo(0).IsName("MenuModalInactive"))
        {
            yield return null;
        }

        modalAnimator.SetBool("TransitionOff", false);

        ClearModal();
    }

    /// <summary>
    /// With the default 0.25 seconds, a close request within a quarter second of opening is
    /// dropped, not queued.
    /// </summary>
    private IEnumerator HoldModalOpen()
    {
        lockedOpen = true;
        yield return new WaitForSeconds(minimumTimeBeforeClosable);
        lockedOpen = false;
    }
}
