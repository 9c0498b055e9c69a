/*
 * Drives the shared HUD canvas from two kinds of requests and sends currency buttons to the shop.
 * Configuration lenses from any number of callers are reduced by UpdateState to the one with the
 * highest Priority, which sets the CanvasGroup's interactability and the Animator's Active flag;
 * with none, the HUD is shown and interactable. Currency lenses are kept per CurrencyType, and
 * listeners can read their summed SubtractFromTotal and top-priority JumpTo after
 * OnCurrencyHoldUpdate fires. Shop requests either dive from the current navigable panel or queue
 * the shop panel and load the menu scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util;
using DALRARA.SwitchBlade.Util.Lenses;
using DALRARA.SwitchBlade.Util.ReleaseBuildService;
using Zenject;
using UnityEngine.UI;

public class GameHud : SwitchBladeInitializableBehaviour
{
    /// <summary>
    /// Lenses from every caller of RequestLens; UpdateState applies only the one with the highest
    /// Priority.
    /// </summary>
    private LensManager<GameHUDLens> configurationLenses = new LensManager<GameHUDLens>();

    /// <summary>
    /// One manager per CurrencyType, filled in Initialized; the currency queries index it directly,
    /// so they depend on that fill having run.
    /// </summary>
    private Dictionary<CurrencyType, LensManager<CurrencyDisplayLens>> currencyHoldLenses = new Dictionary<CurrencyType, LensManager<CurrencyDisplayLens>>();

    public Canvas Canvas;
    public LayoutGroup LayoutGroup;
    public Animator SoftCurrencyAnimator;
    public Animator HardCurrencyAnimator;

    [SwitchBladeInjectOptional]
    private PanelNavigationController navController;

    public NavigablePanelScriptable shopPanel;
    [SwitchBladeInject]
    private AsyncLoadManager loadManager;
    [SwitchBladeInject]
    private RenroRiaSceneDatabase sceneDB;

    [SwitchBladeInject]
    private PendingMenuManager pendingNavigable;

    [SwitchBladeInjectOptional]
    private ShopPanelFlow.Factory shopPanelFlowFactory;
    private IDepthPanel depthPanel;
    private IPanel currentPanel;

    [SwitchBladeInjectOptional]
    private IReleaseBuildService releaseBuildService;
    [SwitchBladeInject]
    private IInstantiator instantiator;

    public Animator Animator;
    public CanvasGroup CanvasGroup;

    /// <summary>
    /// Starts as a no-op so it can be invoked without a null check; it fires when a currency lens
    /// is created and again through that lens's Always callback.
    /// </summary>
    public System.Action OnCurrencyHoldUpdate = () => { };

    public GameObject DebugVersionTextContainer;
    protected override void Initialized()
    {
        base.Initialized();

        // A Canvas that renders in camera space needs a camera to draw against, so the main camera
        // is assigned when the HUD initializes.
        Canvas.worldCamera = Camera.main;

        // It's assumed that the top left corner does not already have something with padding.
        // Should this ever not be the case, CombinedRectTransforms can help with calculating
        // offset padding, or also just creating another LayoutGroup to work off of.
        LayoutGroup.padding.top = Mathf.Abs(Mathf.RoundToInt(UserInterfaceConstants.BasicMargins.y));
        // The value is rounded and then made positive, so a margin of -24.4 gives padding of 24;
        // top and bottom use the y margin and right uses w.
        LayoutGroup.padding.bottom = Mathf.Abs(Mathf.RoundToInt(UserInterfaceConstants.BasicMargins.y));
        LayoutGroup.padding.right = Mathf.Abs(Mathf.RoundToInt(UserInterfaceConstants.BasicMargins.w));

        // Run once before any lens exists, so the HUD starts interactable with Active set to true.
        UpdateState();

        Array currencyTypeArray = Enum.GetValues(typeof(CurrencyType));

        // Dictionary.Add throws on a duplicate key, so this fill must run only once per instance.
        foreach (CurrencyType type in currencyTypeArray)
        {
            currencyHoldLenses.Add(type, new LensManager<CurrencyDisplayLens>());
        }

        // These baseline lenses are never finished here, so both currencies always have a
        // priority-0 lens; with nothing higher, GetJumpToCurrency returns its JumpTo of false, and
        // the lens adds 0 to the subtracted total.
        RequestCurrencyDisplayLens(0, 0, CurrencyType.PremiumCurrency, false);
        RequestCurrencyDisplayLens(0, 0, CurrencyType.BasicCurrency, false);

        // The release-build service is optional; without it, or in a release build, no version
        // text is created.
        if (releaseBuildService != null && releaseBuildService.IsReleaseBuild == false )
        {
            instantiator.InstantiatePrefabResource(VersionTextDisplay.PrefabPath, DebugVersionTextContainer.transform);
        }
    }

    /// <summary>
    /// The returned lens stays in effect until the caller finishes it. UpdateState is registered
    /// through Always and also called at once, so the new lens applies immediately.
    /// </summary>
    public GameHUDLens RequestLens(int priority, bool isVisible, bool IsInteractable)
    {
        var newLens = configurationLenses.CreateLens();
        newLens.Priority = priority;
        newLens.IsVisible = isVisible;
        newLens.IsInteractable = IsInteractable;
        newLens.Always(() =>
        {
            UpdateState();
        });

        UpdateState();

        return newLens;
    }

    /// <summary>
    /// The panel style's enum value becomes the priority, and the HUD is left visible and
    /// interactable.
    /// </summary>
    public GameHUDLens RequestLens(BankCurrencyPanel.PanelStyle style)
    {
        return RequestLens((int)style, true, true);
    }

    public CurrencyDisplayLens RequestCurrencyDisplayLens(BankCurrencyPanel.PanelStyle style, int subtractFromTotal, CurrencyType fromType)
    {
        return RequestCurrencyDisplayLens((int)style, subtractFromTotal, fromType, false);
    }

    public CurrencyDisplayLens RequestCurrencyDisplayLens(int priority, int subtractFromTotal, CurrencyType fromType, bool jumpTo)
    {
        // Initialize is called first because the per-type managers exist only after Initialized
        // has filled the dictionary.
        Initialize();

        var newLens = currencyHoldLenses[fromType].CreateLens();
        newLens.SubtractFromTotal = subtractFromTotal;
        newLens.JumpTo = jumpTo;
        newLens.Priority = priority;

        // Listeners are notified before the Always callback is registered, so they see the new
        // lens straight away.
        OnCurrencyHoldUpdate();
        newLens.Always(() =>
        {
            OnCurrencyHoldUpdate();
        });

        return newLens;
    }

    /// <summary>
    /// Every lens for the type counts, whatever its priority: holds of 50 and 30 plus the baseline
    /// 0 give 80.
    /// </summary>
    public int GetSubtractedLensValue(CurrencyType fromType)
    {
        Initialize();
        var totalSubtracted = 0;
        foreach (var lens in currencyHoldLenses[fromType].Lenses)
        {
            totalSubtracted += ((CurrencyDisplayLens)lens).SubtractFromTotal;
        }
        return totalSubtracted;
    }

    /// <summary>
    /// The first lens with the strictly highest Priority decides, so ties keep the earlier one;
    /// lenses (0,false), (2,true), (2,false) return true. With no lenses the result is true.
    /// </summary>
    public bool GetJumpToCurrency(CurrencyType fromType)
    {
        Initialize();
        var toggle = true;
        CurrencyDisplayLens highestPriorityLens = null;
        foreach (var lens in currencyHoldLenses[fromType].Lenses)
        {
            var castLens = (CurrencyDisplayLens)lens;

            if (highestPriorityLens == null ||
                highestPriorityLens.Priority < castLens.Priority)
            {
                highestPriorityLens = castLens;
                toggle = highestPriorityLens.JumpTo;
            }
        }

        return toggle;
    }

    public void UpdateState()
    {
        // Ties go to the first lens in enumeration order, because only a strictly greater Priority
        // replaces the current pick.
        if( configurationLenses.AnyLensesExist() == true)
        {
            GameHUDLens highestPriorityLens = null;

            var lenses = configurationLenses.Lenses;

            foreach (GameHUDLens lens in lenses)
            {
                if (highestPriorityLens == null ||
                    highestPriorityLens.Priority < lens.Priority)
                {
                    highestPriorityLens = lens;
                }
            }

            // CanvasGroup and Animator are optional, so each one is updated only if it is
            // assigned.
            if (CanvasGroup != null)
            {
                CanvasGroup.interactable = highestPriorityLens.IsInteractable;
            }

            if (Animator != null)
            {
                Animator.SetBool("Active", highestPriorityLens.IsVisible);
            }
        }
        else
        {
            if (CanvasGroup != null)
            {
                CanvasGroup.interactable = true;
            }

            if (Animator != null)
            {
                Animator.SetBool("Active", true);
            }
        }
    }

    public void InsufficientCurrency(CurrencyType currencyType)
    {
        // Only the basic and premium currencies have a wiggle animator; other types do nothing.
        switch (currencyType)
        {
            case CurrencyType.BasicCurrency:
                SoftCurrencyAnimator.SetTrigger("Wiggle");
                break;
            case CurrencyType.PremiumCurrency:
                HardCurrencyAnimator.SetTrigger("Wiggle");
                break;
        }
    }

    public void SendToShopTab(string tabId)
    {
        SendToShop(new ShopEntranceConfiguration()
        {
            StoreTabOverride = string.IsNullOrEmpty(tabId) ? null : tabId,
            FeatureStoreItemOrigin = FeaturedStoreItemOrigin.CurrencyButton
        });
    }

    public void SendToShopItem(string productId)
    {
        SendToShop(new ShopEntranceConfiguration()
        {
            StorePurchaseIdOverride = string.IsNullOrEmpty(productId) ? null : productId,
            FeatureStoreItemOrigin = FeaturedStoreItemOrigin.CurrencyButton
        });
    }

    /// <summary>
    /// With a navigation controller, the shop opens as a depth panel over the current panel in this
    /// scene. FinishDive is passed as its close callback. Without a controller, the shop is queued
    /// as the menu's pending focus, but only when a config is given, and the menu scene is loaded.
    /// </summary>
    public void SendToShop(ShopEntranceConfiguration config = null)
    {
        if (navController != null)
        {
            // The current panel is saved so FinishDive can restore the same panel later, even if
            // CurrentPanel has changed since.
            currentPanel = navController.CurrentPanel;
            currentPanel.SetDive(true);
            depthPanel = shopPanelFlowFactory.Create(FinishDive, config);
            depthPanel.SetActive(true);
        }
        else
        {
            if (config != null)
            {
                pendingNavigable.SetFocus(shopPanel, new BasicActionResponse<ShopEntranceConfiguration>(config));
            }
            loadManager.TryLoadSceneAsync(sceneDB.Menu.Scene.RuntimePath, null, false);
        }
    }

    /// <summary>
    /// This relies on currentPanel and depthPanel having been set by the navigation-controller
    /// branch of SendToShop.
    /// </summary>
    public void FinishDive()
    {
        currentPanel.SetDive(false);
        depthPanel.SetActive(false);
    }
}
