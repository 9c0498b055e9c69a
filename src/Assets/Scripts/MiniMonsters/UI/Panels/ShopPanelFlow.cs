/*
 * Drives the shop screen: it builds a row-wrapped strip of tab buttons, a rotating featured-item
 * window and a scrollable list of purchase buttons for the selected tab, then runs the purchase
 * dialogs those buttons open. Purchase definitions come from the injected purchase database, while
 * store product data arrives later through a promise, so real-money entries show a loading state
 * until it settles and are left out if it does not resolve. Display data for each definition is
 * built once and cached, with text and avatars taken from overrides or derived from the sorted
 * fixed rewards. Activation enables scrolling and starts the button and feature rebuild
 * coroutines. Configure or HighlightPurchase leave a pending highlight that the next rebuild
 * consumes to flag, scroll to and reveal one button first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.IAP;
using DALRARA.SwitchBlade.Util;
using DALRARA.SwitchBlade.Util.Lenses;
using DALRARA.SwitchBlade.Util.Promise;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Object = UnityEngine.Object;

public class ShopPanelFlow : DepthPanel
{
    /// <summary>
    /// Carousel of featured items filled by RebuildFeaturesPanel; each time it switches window the
    /// change clip is played.
    /// </summary>
    public SequencedInfoWindow SaleWindow;
    /// <summary>
    /// Scene templates below are finished in Initialized and not shown themselves; visible items
    /// come from the injected factories.
    /// </summary>
    public BannerShopFeature BannerTemplate;
    public ShopFeature FeatureTemplate;
    public ShopFeatureLoading LoadingFeatureTemplate;
    public ScrollRect ShopScrollRect;
    public GameObject ShopTabRow;
    /// <summary>
    /// Tab button template; BuildTabs places it as the last tab and clones it for every earlier
    /// tab.
    /// </summary>
    public ShopTabButton ShopTabButton;
    public ShopRewardedVideoButton ShopRewardedVideoButton;
    public ShopPurchasableButton ShopPurchasableButton;
    public ShopPurchasableButton ShopPurchasableHighlightedButton;
    public ShopLoadingButton ShopLoadingButton;
    public ShopLoadingButton ShopConnectionWarningButton;
    public AudioClip SaleWindowChangeClip;
    public Sprite BasicCurrencyAvatar;
    public Sprite PremiumCurrencyAvatar;
    public Sprite UnspecifiedItemAvatar;

    /// <summary>
    /// Builds a pattern with a named group that matches the literal tag in brackets with a leading
    /// hash; the tag is escaped so regex characters in it match literally. For captureName and
    /// tagName "amount" the result is (?&lt;amount&gt;\[#amount\]), which matches the text
    /// [#amount].
    /// </summary>
    private static string GetCustomSyntaxRegex(string captureName, string tagName)
    {
        return "(?<" + captureName + ">\\[#" + Regex.Escape(tagName) + "\\])";
    }


    [SwitchBladeInject] private IInstantiator instantiator;
    [SwitchBladeInject] private List<ShopTabScriptable> shopTabs;
    [SwitchBladeInject] private IPurchaseService purchaseService;
    [SwitchBladeInject] private MMMPurchaseDatabase purchaseDatabase;
    [SwitchBladeInject] private RenroRiaScriptableDatabase scriptableDatabase;

    [SwitchBladeInject] private Transform poolRoot;

    [SwitchBladeInject] private ShopLoadingButton.Factory loadingButtonFactory;

    [SwitchBladeInject] private CanvasCameraDepthHandler depthHandler;

    [SwitchBladeInject] private Inventory inventory;
    [SwitchBladeInject] private GameHud hud;
    [SwitchBladeInject] private GameHud HUD;
    [SwitchBladeInject] private SequencePanelService sequencePanelService;
    [SwitchBladeInject] private RewardManager rewardManager;
    [SwitchBladeInject] private MMMPurchaseCompensator purchaseCompensator;

    [SwitchBladeInject] private ShopFeature.Factory shopFeatureFactory;
    [SwitchBladeInject] private ShopPurchasableButton.Factory buttonFactory;
    [SwitchBladeInject] private ShopRewardedVideoButton.Factory rewardedVideoButtonFactory;
    [SwitchBladeInject] private ShopPurchaseModal.Factory shopPurchaseFactory;
    [SwitchBladeInject] private MMMLocalizationHelper localizationHelper;
    [SwitchBladeInject] private TextualDescriptorPanel.Factory textualDescriptorFactory;

    /// <summary>
    /// Resolves to the store's product list. While it is pending, real-money entries show loading
    /// UI; once resolved, products are matched to definitions by Sku; if it never resolves,
    /// real-money entries are skipped.
    /// </summary>
    [SwitchBladeInject] private IPromise<IList<IPurchasableProduct>> purchaseInfoPromise;
    [SwitchBladeInject] private AdTimerManager adTimerManager;
    [SwitchBladeInject] private AudioPlayer audioPlayer;

    [SwitchBladeInject] private MMMWaterfallAdManager mmmAdManager;
    /// <summary>
    /// Every list entry and feature is filtered through this payload's MeetsConditions with the
    /// entry's Conditional before being shown.
    /// </summary>
    [SwitchBladeInject] private DDNAUserInformationPayload ddnaUserPayload;

    [SwitchBladeInject] private EconTransactionFactory econTransactionFactory;
    [SwitchBladeInject] private IEconTransactionAnalyticsReporter econTransactionAnalyticsReporter;

    // Purchases can be displayed in the store more than once.
    Dictionary<RealCurrencyPurchaseInfo, RealPurchase> realProductDict = new Dictionary<RealCurrencyPurchaseInfo, RealPurchase>();
    /// <summary>
    /// Caches keyed by the definition object, so localized strings and avatar locators are built
    /// once per definition for this panel's lifetime and reused on each rebuild. VirtualPurchase is
    /// a struct, so lookups hand back copies.
    /// </summary>
    private Dictionary<VirtualCurrencyPurchaseInfo, VirtualPurchase> virtualProductDict = new Dictionary<VirtualCurrencyPurchaseInfo, VirtualPurchase>();
    private Dictionary<RewardedVideoInShopInfo, RewardedVideoInShop> rewardedVideoProductDict = new Dictionary<RewardedVideoInShopInfo, RewardedVideoInShop>();

    /// <summary>
    /// Row containers for tab buttons; index 0 is the scene row, later rows are clones of it under
    /// the same parent.
    /// </summary>
    private List<Transform> shopTabRows;
    private ShopTabScriptable currentTab;
    /// <summary>
    /// Purchase id to highlight on the next button rebuild; the rebuild routine reads it once and
    /// clears it, so each highlight request applies to one rebuild only.
    /// </summary>
    private string pendingHighlightedPurchaseId;
    private List<ShopTabButton> tabButtons;
    /// <summary>
    /// Live buttons in display order; the index in this list is what the focus and staggered reveal
    /// logic walk outward from.
    /// </summary>
    private List<IShopPurchasableButton> shopPurchasableButtons;
    private RectTransform purchasableButtonHolder;
    /// <summary>
    /// At most one rebuild runs at a time: a new rebuild stops the running coroutine before
    /// starting another, and the routine clears this field when it completes.
    /// </summary>
    private Coroutine ButtonRebuildRoutine;
    private Coroutine FeaturesRebuildRoutine;

    /// <summary>
    /// Small currency HUD display held while the panel is active; requested in BeforeActivation and
    /// finished in AfterInactivation.
    /// </summary>
    private Lens HUDHold;

    /// <summary>
    /// Tabs per row before BuildTabs wraps to a new row.
    /// </summary>
    private int MaxTabsPerRow = 3;

    public CanvasCameraDepthHandler DepthHandler => depthHandler;


    protected override void Initialized()
    {
        // The holder is the parent of the template button, so every created button is parented
        // beside the templates.
        purchasableButtonHolder = ShopPurchasableButton.transform.parent.GetComponent<RectTransform>();

        ShopRewardedVideoButton.Finish();
        ShopPurchasableButton.Finish();
        ShopPurchasableHighlightedButton.Finish();
        ShopLoadingButton.Finish();
        ShopConnectionWarningButton.Finish();

        // Tabs must be built before currentTab is chosen; shopTabs[0] below requires at least one
        // configured tab.
        BuildTabs();

        currentTab = shopTabs[0];

        shopPurchasableButtons = new List<IShopPurchasableButton>();

        FeatureTemplate.Finish();
        LoadingFeatureTemplate.Finish();
        BannerTemplate.Finish();

        // Top padding is the HUD's top margin plus the absolute vertical basic margin, keeping the
        // list clear of the HUD.
        SaleWindow.OnSequenceWindowSwitched += SaleWindow_OnSequenceWindowSwitched;
        MainPanelMargins.padding.top = Mathf.RoundToInt(UserInterfaceConstants.GameHUDTopMargin + Mathf.Abs(UserInterfaceConstants.BasicMargins.y));
    }



    /// <summary>
    /// Plays the change clip each time the featured carousel moves to another window.
    /// </summary>
    private void SaleWindow_OnSequenceWindowSwitched()
    {
        // we don't have hold of the current ShopControlPanel.OverlaySpotlightPanel instance here. so we always use static Panel clip.
        audioPlayer.PlayClip(SaleWindowChangeClip, AudioMixerGroup.Menu);
    }

    /// <summary>
    /// Works out how many rows are needed, clones the row template to reach that count, then
    /// parents each tab button into row i / MaxTabsPerRow. Example with 7 tabs and 3 per row:
    /// rowsNeeded = ceil(7 / 3) = 3, tab 4 goes to row 1, tab 6 to row 2.
    /// </summary>
    private void BuildTabs()
    {
        shopTabRows = new List<Transform>();
        int rowsNeeded = Mathf.CeilToInt(shopTabs.Count * 1f / MaxTabsPerRow);

        shopTabRows.Add(ShopTabRow.transform);

        // Starts at 1 because the scene row already serves as row 0.
        for (int i = 1; i < rowsNeeded; i++)
        {
            GameObject newRow = instantiator.InstantiatePrefab((Object) ShopTabRow, ShopTabRow.transform.parent);
            shopTabRows.Add(newRow.transform);
        }

        tabButtons = new List<ShopTabButton>();
        for (int i = 0; i < shopTabs.Count; i++)
        {
            var tabButton = ShopTabButton;
            // i and MaxTabsPerRow are both int, so the division already truncates; FloorToInt
            // leaves the value unchanged.
            int rowIndex = Mathf.FloorToInt(i / MaxTabsPerRow);
            // Every tab but the last gets a fresh clone; the last one reuses the template itself,
            // so no unused template stays in the layout.
            if (i != shopTabs.Count - 1)
            {
                tabButton = instantiator.InstantiatePrefabForComponent<ShopTabButton>(ShopTabButton, transform);
            }

            tabButton.transform.SetParent(shopTabRows[rowIndex], false);
            tabButton.transform.SetSiblingIndex(i);
            tabButton.transform.localScale = Vector3.one;
            tabButtons.Add(tabButton);

            // Each button is bound to its tab definition and to this panel, whose SwitchToTab and
            // HighlightPurchase it can call.
            tabButton.Configure(shopTabs[i], this);
        }
    }

    /// <summary>
    /// Ignored while the scroll rect is disabled, that is from BeforeActivation or
    /// BeforeInactivation until AfterActivation, and when the tab is already selected. Otherwise it
    /// updates tab selection and restarts the button rebuild with a non-featured origin.
    /// </summary>
    public void SwitchToTab(ShopTabScriptable thisTab)
    {
        Initialize();

        if (!ShopScrollRect.enabled)
        {
            return;
        }

        if (currentTab == thisTab)
        {
            return;
        }

        currentTab = thisTab;
        foreach (ShopTabButton tabButton in tabButtons)
        {
            tabButton.SetSelectedState(tabButton.MyScriptable == currentTab);
        }

        if (ButtonRebuildRoutine != null)
        {
            StopCoroutine(ButtonRebuildRoutine);
        }

        ButtonRebuildRoutine = StartCoroutine(RebuildPurchasableButtonsRoutine(FeaturedStoreItemOrigin.NotFeatured));
    }

    /// <summary>
    /// Jumps to the tab that holds the purchase, marks it selected and rebuilds with the
    /// StoreBanner origin so that button is flagged, scrolled to and revealed first. Unlike
    /// SwitchToTab it rebuilds even when the tab is unchanged; if no tab is found it does nothing.
    /// </summary>
    public void HighlightPurchase(string purchaseId)
    {
        Initialize();

        if (!ShopScrollRect.enabled)
        {
            return;
        }

        ShopTabScriptable newTab = FindStoreTab(purchaseId);
        if (newTab != null)
        {
            currentTab = newTab;

            foreach (ShopTabButton tabButton in tabButtons)
            {
                tabButton.SetSelectedState(tabButton.MyScriptable == currentTab);
            }

            pendingHighlightedPurchaseId = purchaseId;
            RebuildPurchasableButtons(FeaturedStoreItemOrigin.StoreBanner);
        }
    }

    /// <summary>
    /// Called by Factory.Create before the panel is shown. The tab found for the purchase override
    /// wins over StoreTabOverride, falling back to the first tab, and the pending highlight is
    /// consumed by the rebuild started in AfterActivation. That rebuild passes a null origin, so
    /// the analytics report later falls back to NotFeatured.
    /// </summary>
    public void Configure(ShopEntranceConfiguration config)
    {
        Initialize();
        currentTab = shopTabs[0];
        ShopTabScriptable configTab = FindStoreTab(config.StorePurchaseIdOverride, config.StoreTabOverride);
        if (configTab != null)
            currentTab = configTab;
        pendingHighlightedPurchaseId = config.StorePurchaseIdOverride;
    }

    /// <summary>
    /// Resolution order: the virtual-currency definition's ShopTab, then the real-currency
    /// definition's ShopTab, then defaultTab. The chosen id is matched against TabID; null comes
    /// back when nothing is chosen or no tab matches.
    /// </summary>
    private ShopTabScriptable FindStoreTab([CanBeNull] string purchaseId = null, [CanBeNull] string defaultTab = null)
    {
        string tabOvr = defaultTab;
        if (!string.IsNullOrEmpty(purchaseId))
        {
            VirtualCurrencyPurchaseInfo virtualCurrencyPurchaseInfoForId = purchaseDatabase.GetVirtualCurrencyPurchaseInfoForId(purchaseId);
            if (virtualCurrencyPurchaseInfoForId != null && !string.IsNullOrEmpty(virtualCurrencyPurchaseInfoForId.ShopTab))
            {
                tabOvr = virtualCurrencyPurchaseInfoForId.ShopTab;
            }
            else
            {
                RealCurrencyPurchaseInfo realCurrencyPurchaseInfoForId = purchaseDatabase.GetRealCurrencyPurchaseInfoForId(purchaseId);
                if (realCurrencyPurchaseInfoForId != null && !string.IsNullOrEmpty(realCurrencyPurchaseInfoForId.ShopTab))
                {
                    tabOvr = realCurrencyPurchaseInfoForId.ShopTab;
                }
            }
        }

        if (!string.IsNullOrEmpty(tabOvr))
        {
            ShopTabScriptable shopTabScriptable = shopTabs.FirstOrDefault(o => { return o.TabID == tabOvr; });
            if (shopTabScriptable != null)
            {
                return shopTabScriptable;
            }
        }

        return null;
    }

    private IEnumerator RebuildFeaturesPanel()
    {
        // While store data is pending, the carousel shows a single loading bar until the data
        // settles and the minimum wait has passed.
        if (purchaseInfoPromise.IsPending())
        {
            SaleWindow.Configure(new List<SequencedInfoWindowContent>()
            {
                new SequencedInfoWindowContent(shopFeatureFactory.CreateLoadingBar())
            }, true);

            yield return WaitForStoreInfo();
        }

        ShopItemCollection collection = purchaseDatabase.FeaturedShopItemCollection;
        // The query is lazy, so the closures run only when the list is built below. Each feature's
        // click handler calls HighlightPurchase with the item's id.
        var features = collection.VirtualCurrencyInfos
            .Where(o => ddnaUserPayload.MeetsConditions(o.FeatureInfo.Conditional))
            .Select(o =>
            {
                VirtualPurchase vp = GetOrCreateVirtualPurchase(o);
                SequencedInfoWindowContent feature;
                // A banner override replaces the whole feature with a banner image; otherwise a
                // standard feature is built whose avatar override wins over the purchase's own
                // locator.
                if (o.FeatureInfo.BannerOverride != null)
                {
                    feature = new SequencedInfoWindowContent(
                        shopFeatureFactory.CreateWithBanner(new BannerShopFeature.Config()
                        {
                            AvatarLocator = o.FeatureInfo.BannerOverride
                        }), () => { HighlightPurchase(vp.PurchaseInfo.Id); });
                }
                else
                {
                    feature = new SequencedInfoWindowContent(
                        shopFeatureFactory.Create(new ShopFeature.Config()
                        {
                            AvatarLocator = o.FeatureInfo.AvatarOverride != null ? o.FeatureInfo.AvatarOverride : vp.AvatarLocator,
                            LocalizedTitle = vp.LocalizedTitle,
                            LocalizedDescription = vp.LocalizedShortDescription
                        }), () => { HighlightPurchase(vp.PurchaseInfo.Id); });
                }

                return new {Priority = o.FeatureInfo.Priority, Id = o.Id, Feature = feature};
            });

        // Real-money features are added only when the store data resolved; if it did not, the
        // carousel holds only virtual items.
        if (purchaseInfoPromise.IsResolved())
        {
            var realFeatures = collection.RealCurrencyInfos
                .Where(o => ddnaUserPayload.MeetsConditions(o.FeatureInfo.Conditional))
                .Select(o =>
                {
                    // Returns null when the store list has no product with this Sku; such entries
                    // are dropped below.
                    RealPurchase rp = GetOrCreateRealCurrencyPurchase(purchaseInfoPromise.Result, o);
                    if (rp != null)
                    {
                        SequencedInfoWindowContent feature;
                        if (o.FeatureInfo.BannerOverride != null)
                        {
                            feature = new SequencedInfoWindowContent(
                                shopFeatureFactory.CreateWithBanner(new BannerShopFeature.Config()
                                {
                                    AvatarLocator = o.FeatureInfo.BannerOverride
                                }), () => { HighlightPurchase(rp.PurchaseInfo.Id); });
                        }
                        else
                        {
                            feature = new SequencedInfoWindowContent(
                                shopFeatureFactory.Create(new ShopFeature.Config()
                                {
                                    AvatarLocator = o.FeatureInfo.AvatarOverride != null ? o.FeatureInfo.AvatarOverride : rp.AvatarLocator,
                                    LocalizedTitle = rp.LocalizedTitle,
                                    LocalizedDescription = rp.LocalizedShortDescription
                                }), () => { HighlightPurchase(rp.PurchaseInfo.Id); });
                        }

                        return new {Priority = o.FeatureInfo.Priority, Id = o.Id, Feature = feature};
                    }

                    return null;
                });

            features = features.Concat(realFeatures.Where(o => o != null));
        }

        // Highest priority first; ties are ordered by Id so the carousel order stays stable across
        // rebuilds.
        var mixed = from o in features
            orderby o.Priority descending, o.Id
            select o.Feature;

        // ToList runs every deferred lookup and factory call in the queries above at this point.
        SaleWindow.Configure(mixed.ToList(), true);
    }


    /// <summary>
    /// Stops any running rebuild before starting a new one, so two routines never add buttons to
    /// the list at the same time.
    /// </summary>
    private void RebuildPurchasableButtons(FeaturedStoreItemOrigin? featuredStoreItemOrigin)
    {
        if (ButtonRebuildRoutine != null)
        {
            StopCoroutine(ButtonRebuildRoutine);
        }

        ButtonRebuildRoutine = StartCoroutine(RebuildPurchasableButtonsRoutine(featuredStoreItemOrigin));
    }

    /// <summary>
    /// Hides and finishes the old buttons, adds rewarded-video, real-money and virtual buttons,
    /// plus a connection warning when needed. It then waits one frame for layout, scrolls to the
    /// highlighted button if there is one, and reveals buttons outward from it.
    /// </summary>
    private IEnumerator RebuildPurchasableButtonsRoutine(FeaturedStoreItemOrigin? featuredStoreItemOrigin)
    {
        Initialize();
        // The highlight is taken and cleared at once, so a later rebuild shows no highlight unless
        // a new request sets one.
        string highlighted = pendingHighlightedPurchaseId;
        pendingHighlightedPurchaseId = null;

        yield return ClearAllPurchasableButtons();

        // The warning is shown when the database could not gather all online purchases, or further
        // down when this tab has real-money items but store data did not resolve.
        bool showConnectionError = !purchaseDatabase.SuccessfullyGatheredAllOnlinePurchases;
        // Index of the highlighted button in shopPurchasableButtons, or -1 when nothing is
        // highlighted.
        int minFocused = -1;
        ShopItemCollection collection = purchaseDatabase.GetShopItemCollectionForTab(currentTab.TabID);
        if (collection != null)
        {
            if (collection.RealCurrencyInfos.Count > 0)
            {
                // A temporary loading button fills the list while store data is pending; it is
                // hidden and finished once the data has settled and the minimum wait has passed.
                if (purchaseInfoPromise.IsPending())
                {
                    ShopLoadingButton loading = loadingButtonFactory.CreateLoading(this);
                    loading.ShowSelf(false);

                    loading.transform.SetParent(purchasableButtonHolder, false);
                    loading.transform.localScale = Vector3.one;

                    yield return WaitForStoreInfo();

                    IPromise promise = loading.HideSelf();
                    // Wraps the single hide promise so the loop below waits for the hide animation
                    // to end before the loading button is finished.
                    IPromise<IPromise[]> when = Deferred.When(new IPromise[] {promise});
                    while (when.IsPending())
                    {
                        yield return null;
                    }

                    loading.Finish();
                }
            }

            // Rewarded-video entries come first, highest priority first. They are never
            // highlighted and receive the rebuild's origin unchanged.
            var rewardedVideo = (from o in collection.RewardedVideoInShopInfos where ddnaUserPayload.MeetsConditions(o.Conditional) orderby o.Priority descending select GetOrCreateRewardedVideoInShop(o));
            foreach (var s in rewardedVideo)
            {
                ShopRewardedVideoButton.Config cfg;
                cfg = ConfigureRewardedVideoInShopButton(s, featuredStoreItemOrigin);

                ShopRewardedVideoButton button = rewardedVideoButtonFactory.Create(cfg, this);

                shopPurchasableButtons.Add(button);

                button.transform.SetParent(purchasableButtonHolder, false);
                button.transform.localScale = Vector3.one;
            }

            if (collection.RealCurrencyInfos.Count > 0)
            {
                if (purchaseInfoPromise.IsResolved())
                {
                    // Entries whose Sku has no store product come back null and are filtered out.
                    var realProducts = (from o in collection.RealCurrencyInfos where ddnaUserPayload.MeetsConditions(o.Conditional) select GetOrCreateRealCurrencyPurchase(purchaseInfoPromise.Result, o)).Where(o => o != null);
                    // Priority descending, then by the product's LocalizedPrice as a tie-break.
                    var iaps = from o in realProducts orderby o.PurchaseInfo.Priority descending, o.PurchaseableProduct.LocalizedPrice select o;
                    foreach (var s in iaps)
                    {
                        ShopPurchasableButton.Config cfg;
                        // Only the highlighted entry carries the rebuild's origin into its
                        // purchase flow and the highlight flag; every other button reports
                        // NotFeatured.
                        if (highlighted != null && highlighted == s.PurchaseInfo.Id)
                        {
                            cfg = ConfigureRealCurrencyPurchaseButton(s, featuredStoreItemOrigin);
                            cfg.IsHighlighted = true;
                        }
                        else
                        {
                            cfg = ConfigureRealCurrencyPurchaseButton(s, FeaturedStoreItemOrigin.NotFeatured);
                        }

                        ShopPurchasableButton button = buttonFactory.Create(cfg, this);

                        // Recorded before the Add, so the value is the index this button will
                        // occupy.
                        if (highlighted != null && highlighted == s.PurchaseInfo.Id)
                        {
                            minFocused = shopPurchasableButtons.Count;
                        }

                        shopPurchasableButtons.Add(button);

                        button.transform.SetParent(purchasableButtonHolder, false);
                        button.transform.localScale = Vector3.one;
                    }
                }
                else
                {
                    // Real-money items exist for this tab but store data never resolved, so the
                    // warning replaces them.
                    showConnectionError = true;
                }
            }

            // Virtual items go after real-money items, ordered by priority descending, then cost
            // type, then cost amount.
            var iVirtualCurrencyInfos = from o in collection.VirtualCurrencyInfos where ddnaUserPayload.MeetsConditions(o.Conditional) orderby o.Priority descending, o.CostType, o.CostAmount select GetOrCreateVirtualPurchase(o);
            foreach (var s in iVirtualCurrencyInfos)
            {
                ShopPurchasableButton.Config cfg;
                if (highlighted != null && highlighted == s.PurchaseInfo.Id)
                {
                    cfg = ConfigureVirtualCurrencyPurchaseButton(s, featuredStoreItemOrigin);
                    cfg.IsHighlighted = true;
                }
                else
                {
                    cfg = ConfigureVirtualCurrencyPurchaseButton(s, FeaturedStoreItemOrigin.NotFeatured);
                }

                ShopPurchasableButton button = buttonFactory.Create(cfg, this);

                if (highlighted != null && highlighted == s.PurchaseInfo.Id)
                {
                    minFocused = shopPurchasableButtons.Count;
                }

                shopPurchasableButtons.Add(button);

                button.transform.SetParent(purchasableButtonHolder, false);
                button.transform.localScale = Vector3.one;
            }
        }

        // The warning button joins the list, so it is hidden and finished with the other buttons
        // on the next rebuild or clean.
        if (showConnectionError)
        {
            ShopLoadingButton button = loadingButtonFactory.CreateConnectionProblem(this);

            shopPurchasableButtons.Add(button);

            button.transform.SetParent(purchasableButtonHolder, false);
            button.transform.localScale = Vector3.one;
        }

        yield return null; //Get Unity to rebuild it's layout.

        //Scroll it if you need to
        if (minFocused >= 0)
        {
            RectTransform rt = shopPurchasableButtons[minFocused].RectTransform;
            //Let's find the top of this rectangle
            Vector3 localTopPosition = purchasableButtonHolder.InverseTransformPoint(rt.TransformPoint(new Vector2(rt.rect.center.x, rt.rect.max.y)));
            // Moves the holder so the focused button's top edge sits at the viewport top: the
            // top-centre point in holder space is negated on Y. Example: a top at local y = -840
            // gives a holder y of 840.
            purchasableButtonHolder.localPosition = Vector3.Scale(localTopPosition, new Vector3(1f, -1f, 1f));
            // Clamping the normalized position to 0..1 pulls the content back into range when the
            // focused button is too close to the end to reach the top.
            ShopScrollRect.verticalNormalizedPosition = Mathf.Clamp01(ShopScrollRect.verticalNormalizedPosition);
        }
        else
        {
            // Without a highlight the list starts at the top, which is 1 for the vertical
            // normalized position.
            ShopScrollRect.verticalNormalizedPosition = 1f;
        }

        if (minFocused >= 0)
        {
            // The focused button is revealed alone first and awaited before the others begin
            // animating.
            IPromise stallToPreventAnimationStutter = shopPurchasableButtons[minFocused].ShowSelf(false);
            while (stallToPreventAnimationStutter.IsPending())
            {
                yield return null;
            }
        }

        // Reveals pairs at growing distance from the focused index, one step every 0.1 seconds.
        // With minFocused = 2 and five buttons: indexes 1 and 3, then 0 and 4, then the loop ends.
        // With minFocused = -1 only the upper side applies, so buttons 0, 1, 2 and onward appear
        // one per step from the top.
        int offset = 1;
        while ((minFocused - offset) >= 0 || (minFocused + offset) < shopPurchasableButtons.Count)
        {
            if (minFocused - offset >= 0)
            {
                shopPurchasableButtons[minFocused - offset].ShowSelf(false);
            }

            if (minFocused + offset < shopPurchasableButtons.Count)
            {
                shopPurchasableButtons[minFocused + offset].ShowSelf(false);
            }

            yield return new WaitForSeconds(0.1f);

            offset++;
        }

        // Cleared only when the routine runs to the end; a stopped routine leaves the old handle,
        // which the next StopCoroutine call is given.
        ButtonRebuildRoutine = null;
    }

    /// <summary>
    /// Waits until store data settles and at least 0.5 seconds of unscaled time have passed since
    /// the call, so a quick response still shows the loading UI briefly and pausing time scale does
    /// not stall it.
    /// </summary>
    private IEnumerator WaitForStoreInfo()
    {
        float time = Time.unscaledTime;

        while (purchaseInfoPromise.IsPending())
        {
            yield return null;
        }

        while (Time.unscaledTime - time < 0.5f)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Starts every hide animation at once, waits for all of them, then finishes each button and
    /// empties the list. With an empty list it completes without waiting.
    /// </summary>
    private IEnumerator ClearAllPurchasableButtons()
    {
        List<IPromise> promises = new List<IPromise>();
        for (int i = 0; i < shopPurchasableButtons.Count; i++)
        {
            promises.Add(shopPurchasableButtons[i].HideSelf());
        }

        if (promises.Count > 0)
        {
            IPromise<IPromise[]> when = Deferred.When(promises);
            while (when.IsPending())
            {
                yield return null;
            }
        }

        for (int i = 0; i < shopPurchasableButtons.Count; i++)
        {
            shopPurchasableButtons[i].Finish();
        }

        shopPurchasableButtons.Clear();
    }

    /// <summary>
    /// Display data for a real-money definition paired with its store product; built once per
    /// definition by GetOrCreateRealCurrencyPurchase.
    /// </summary>
    private class RealPurchase
    {
        public string LocalizedTitle;
        public string LocalizedShortDescription;
        public string LocalizedDescription;
        public bool GenerateCarouselContent;
        public IAvatarLocator AvatarLocator;
        public IPurchasableProduct PurchaseableProduct;
        public RealCurrencyPurchaseInfo PurchaseInfo;
    }

    /// <summary>
    /// Display data for a virtual-currency definition. As a struct it is copied into each closure
    /// that captures it.
    /// </summary>
    private struct VirtualPurchase
    {
        public string LocalizedTitle;
        public string LocalizedShortDescription;
        public string LocalizedDescription;
        public bool GenerateCarouselContent;
        public IAvatarLocator AvatarLocator;
        public VirtualCurrencyPurchaseInfo PurchaseInfo;
    }

    private class RewardedVideoInShop
    {
        public string LocalizedTitle;
        public string LocalizedShortDescription;
        public string LocalizedDescription;
        public IAvatarLocator AvatarLocator;
        /// <summary>
        /// The definition also supplies the fixed rewards and cooldown type used when the button is
        /// configured and the reward granted.
        /// </summary>
        public RewardedVideoInShopInfo RewardedVideoInShopInfo;
    }

    /// <summary>
    /// Builds and caches display data. The short description is stored as LocalizedDescription,
    /// which the rewarded-video button shows.
    /// </summary>
    private RewardedVideoInShop GetOrCreateRewardedVideoInShop(RewardedVideoInShopInfo rewardInfo)
    {
        RewardedVideoInShop p;
        if (!rewardedVideoProductDict.TryGetValue(rewardInfo, out p))
        {
            string title = CreateTitleFromRewards(rewardInfo.LocalizedTitleOverride, rewardInfo.FixedRewards);
            string shortDescription = CreateShortDescriptionFromRewards(rewardInfo.LocalizedDescriptionOverride, rewardInfo.FixedRewards);

            p = new RewardedVideoInShop()
            {
                LocalizedTitle = title,
                LocalizedDescription = shortDescription,
                RewardedVideoInShopInfo = rewardInfo,
                AvatarLocator = CreatePrimaryLocator(rewardInfo.AvatarOverride, rewardInfo.FixedRewards)
            };
            rewardedVideoProductDict[rewardInfo] = p;
        }

        return p;
    }

    private VirtualPurchase GetOrCreateVirtualPurchase(VirtualCurrencyPurchaseInfo product)
    {
        VirtualPurchase p;
        // TryGetValue leaves p at the struct default on a miss, and the branch then replaces it
        // with the built value.
        if (!virtualProductDict.TryGetValue(product, out p))
        {
            string title = CreateTitleFromRewards(product.LocalizedTitleOverride, product.FixedRewards);
            string description = CreateDescriptionFromRewards(product.LocalizedDescriptionOverride, product.FixedRewards);
            string shortDescription = CreateShortDescriptionFromRewards(product.LocalizedShortDescriptionOverride, product.FixedRewards);

            p = new VirtualPurchase()
            {
                LocalizedTitle = title,
                LocalizedDescription = description,
                LocalizedShortDescription = shortDescription,
                GenerateCarouselContent = product.LocalizedDescriptionOverride != null,
                PurchaseInfo = product,
                AvatarLocator = CreatePrimaryLocator(product.AvatarOverride, product.FixedRewards)
            };
            virtualProductDict[product] = p;
        }

        return p;
    }


    /// <summary>
    /// Finds the store product by Sku and builds display data; the title falls back to the store's
    /// own localized title when no override is set. A null result is cached too, so a definition
    /// without a matching product stays null for this panel's lifetime.
    /// </summary>
    private RealPurchase GetOrCreateRealCurrencyPurchase(IList<IPurchasableProduct> purchasables, RealCurrencyPurchaseInfo product)
    {
        RealPurchase p;
        if (!realProductDict.TryGetValue(product, out p))
        {
            IPurchasableProduct p2 = purchasables.FirstOrDefault(p3 => p3.Sku == product.Sku);
            if (p2 != null)
            {
                string title = product.LocalizedTitleOverride != null ? product.LocalizedTitleOverride : p2.LocalizedTitle;
                string description = CreateDescriptionFromRewards(product.LocalizedDescriptionOverride, product.FixedRewards);
                string shortDescription = CreateShortDescriptionFromRewards(product.LocalizedShortDescriptionOverride, product.FixedRewards);

                p = new RealPurchase()
                {
                    LocalizedTitle = title,
                    LocalizedDescription = description,
                    LocalizedShortDescription = shortDescription,
                    GenerateCarouselContent = product.LocalizedDescriptionOverride != null,
                    PurchaseInfo = product,
                    PurchaseableProduct = p2,
                    AvatarLocator = CreatePrimaryLocator(product.AvatarOverride, product.FixedRewards)
                };
            }
            else
            {
                p = null;
            }

            realProductDict[product] = p;
        }

        return p;
    }

    /// <summary>
    /// The click handler starts the purchase dialog coroutine on this panel, carrying the origin
    /// chosen by the rebuild.
    /// </summary>
    private ShopPurchasableButton.Config ConfigureVirtualCurrencyPurchaseButton(VirtualPurchase product, FeaturedStoreItemOrigin? featuredStoreItemOrigin)
    {
        var cfg = new ShopPurchasableButton.Config()
        {
            LocalizedCost = product.PurchaseInfo.LocalizedCost, LocalizedName = product.LocalizedTitle, LocalizedDescription = product.LocalizedShortDescription, AvatarLocator = product.AvatarLocator, OnClicked = () => StartCoroutine(OfferVirtualCurrencyPurchase(product, featuredStoreItemOrigin))
        };
        return cfg;
    }


    /// <summary>
    /// The shown cost is the store's price with currency code rather than a configured cost string.
    /// </summary>
    private ShopPurchasableButton.Config ConfigureRealCurrencyPurchaseButton(RealPurchase product, FeaturedStoreItemOrigin? featuredStoreItemOrigin)
    {
        var cfg = new ShopPurchasableButton.Config() {LocalizedCost = product.PurchaseableProduct.LocalizedPriceAndCurrencyCode, LocalizedName = product.LocalizedTitle, LocalizedDescription = product.LocalizedShortDescription, AvatarLocator = product.AvatarLocator, OnClicked = () => StartCoroutine(OfferRealCurrencyPurchase(product, featuredStoreItemOrigin))};
        return cfg;
    }

    /// <summary>
    /// PostVideoAction is called by the button after a video; it grants the reward and returns the
    /// reward sequence promise.
    /// </summary>
    private ShopRewardedVideoButton.Config ConfigureRewardedVideoInShopButton(RewardedVideoInShop reward, FeaturedStoreItemOrigin? featuredStoreItemOrigin)
    {
        var config = new ShopRewardedVideoButton.Config()
        {
            LocalizedDescription = reward.LocalizedDescription,
            LocalizedName = reward.LocalizedTitle,
            AvatarLocator = reward.AvatarLocator,
            PostVideoAction = () => PostRewardedVideoAction(reward, featuredStoreItemOrigin),
            CooldownType = reward.RewardedVideoInShopInfo.CooldownType
        };
        return config;
    }

    //Comes directly from button
    private IEnumerator OfferRealCurrencyPurchase(RealPurchase iap, FeaturedStoreItemOrigin? itemOrigin, Lens toFinish = null)
    {
        // Set by the confirm callback; the coroutine waits until either this is set or the modal
        // asks to close.
        Deferred AttemptedPurchase = null;
        // Real-money purchases have no local precondition, so the attempt check always passes.
        Func<bool> canMakeRealPurchase = () => true;

        Func<ConfirmResult> tryRealPurchase = () =>
        {
            if (!canMakeRealPurchase())
            {
                return new ConfirmResult(false, null);
            }

            // The deferred is handed back to the modal's button and settled later with the
            // purchase outcome.
            AttemptedPurchase = new Deferred();
            return new ConfirmResult(true, AttemptedPurchase);
        };

        List<IFinishableRectContent> infoPanels = new List<IFinishableRectContent>();
        if (iap.GenerateCarouselContent)
        {
            // Carousel panels are built from the sorted fixed rewards, one titled text panel per
            // reward.
            infoPanels.AddRange(GenerateRectContent(SortRewards(iap.PurchaseInfo.FixedRewards)));
        }

        ShopPurchaseModal.Config cfg = new ShopPurchaseModal.Config()
        {
            AvatarLocators = CreatePrioritizedLocators(iap.AvatarLocator, iap.PurchaseInfo.FixedRewards),
            LocalizedName = iap.LocalizedTitle,
            LocalizedDescription = iap.LocalizedDescription,
            InformationPanels = infoPanels,
            ButtonConfig = new ConfirmableCurrencyPurchaseButton.Config()
            {
                ObservableText = new ObservableClass<string>(iap.PurchaseableProduct.LocalizedPriceAndCurrencyCode),
                ExecuteOnAttempt = canMakeRealPurchase,
                ExecuteOnConfirm = tryRealPurchase
            }
        };

        bool modalHasClosed = false;
        Action closeModal = () => { modalHasClosed = true; };

        ShopPurchaseModal modal = shopPurchaseFactory.Create(cfg, this);
        modal.OnRequestClose += closeModal;

        // Polls each frame until the user confirms or the modal requests closing.
        while (AttemptedPurchase == null && !modalHasClosed)
        {
            yield return null;
        }

        // Cancellation closes the modal through the failure path and finishes the caller's lens;
        // no purchase request is made.
        if (modalHasClosed)
        {
            modal.OnRequestClose -= closeModal;
            modal.ClosePurchaseModalWithFailure();

            if (toFinish != null)
            {
                toFinish.Finish();
            }

            yield break;
        }

        // Short delay before the purchase request, and again after the outcome, so the modal's
        // button has time to animate.
        const float RealPurchaseButtonDelay = 0.4f;
        yield return new WaitForSeconds(RealPurchaseButtonDelay);

        CollectedRewards[] rewards = null;
        List<List<CurrencyDisplayLens>> lenses = null;
        // The compensator event may report any purchase, so only the matching Sku is used. It
        // stores the collected rewards, requests a big HUD currency display per currency reward,
        // and reports the transaction with the item origin or NotFeatured.
        Action<IPurchasedProduct, CollectedRewards[], EconTransaction> reward = (pp, cr, et) =>
        {
            if (pp.Sku == iap.PurchaseableProduct.Sku)
            {
                rewards = cr;
                lenses = rewards.Select(o => o.collectedCurrencyReward.Select(j => hud.RequestCurrencyDisplayLens(BankCurrencyPanel.PanelStyle.Big, j.Amount, j.Type)).ToList()).ToList();

                if (itemOrigin != null)
                {
                    econTransactionAnalyticsReporter.ReportStoreRealPurchaseTransaction(et, pp.TransactionIdentifier, pp.LocalReceiptValidationResult, itemOrigin.Value);
                }
                else
                {
                    econTransactionAnalyticsReporter.ReportStoreRealPurchaseTransaction(et, pp.TransactionIdentifier, pp.LocalReceiptValidationResult, FeaturedStoreItemOrigin.NotFeatured);
                }
            }
        };

        // The handler is attached only while the purchase request is pending, so rewards from
        // other flows are not captured here.
        purchaseCompensator.OnCompensatedForPurchase += reward;

        IPromise promise = purchaseService.TryPurchaseWithSku(iap.PurchaseableProduct.Sku);
        while (promise.IsPending())
        {
            yield return null;
        }

        purchaseCompensator.OnCompensatedForPurchase -= reward;

        //allow for payment verification
        yield return new WaitForSeconds(0.1f);

        // Settles the modal's deferred with the purchase promise's outcome.
        AttemptedPurchase.ResolveOrRejectWith(promise);

        yield return new WaitForSeconds(RealPurchaseButtonDelay);

        modal.OnRequestClose -= closeModal;
        // The modal is closed through the success path once the deferred is settled, whichever way
        // the purchase promise ended.
        modal.ClosePurchaseModalWithSuccess();

        // When rewards were captured, each collected reward's currency displays are finished just
        // before its reward sequence plays, and each sequence is awaited before the next begins.
        if (rewards != null)
        {
            for (int index = 0; index < rewards.Length; index++)
            {
                CollectedRewards reward2 = rewards[index];
                foreach (CurrencyDisplayLens lens in lenses[index])
                {
                    lens.Finish();
                }

                IPromise promise2 = sequencePanelService.RewardSequence(reward2, this);

                while (promise2.IsPending())
                {
                    yield return null;
                }
            }
        }

        if (toFinish != null)
        {
            toFinish.Finish();
        }
    }

    private IEnumerator OfferVirtualCurrencyPurchase(VirtualPurchase virtualPurchase, FeaturedStoreItemOrigin? featureStoreItemOrigin, Lens toFinish = null)
    {
        // Stays null until the confirm callback withdraws currency, which ends the wait below.
        bool? didPurchase = null;
        bool hasCancelledModal = false;
        // One transaction ties the currency withdrawal, the granted rewards and the analytics
        // report together.
        EconTransaction econTransaction = econTransactionFactory.Create();
        var canMakePurchase = new Func<bool>(() =>
        {
            // Compares inventory balance for the cost type with the cost; when short, the HUD's
            // insufficient-currency feedback is shown and the purchase is refused. Example: a
            // balance of 80 against a cost of 100 refuses.
            bool hasEnoughCurrency = inventory.GetCurrency(virtualPurchase.PurchaseInfo.CostType) >= virtualPurchase.PurchaseInfo.CostAmount;
            if (!hasEnoughCurrency)
            {
                hud.InsufficientCurrency(virtualPurchase.PurchaseInfo.CostType);
            }

            return hasEnoughCurrency;
        });

        // Rechecks affordability at confirm time, then withdraws the cost under the shared
        // transaction and marks the purchase done; no deferred is needed because the result is
        // known at once.
        var tryPurchase = new Func<ConfirmResult>(() =>
        {
            if (!canMakePurchase())
            {
                return new ConfirmResult(false, null);
            }

            inventory.WithdrawCurrency(econTransaction, virtualPurchase.PurchaseInfo.CostType, virtualPurchase.PurchaseInfo.CostAmount);
            didPurchase = true;
            return new ConfirmResult(true, null);
        });
        var closeModal = new Action(() => hasCancelledModal = true);

        List<IFinishableRectContent> infoPanels = new List<IFinishableRectContent>();
        if (virtualPurchase.GenerateCarouselContent)
        {
            infoPanels.AddRange(GenerateRectContent(SortRewards(virtualPurchase.PurchaseInfo.FixedRewards)));
        }

        ShopPurchaseModal.Config cfg = new ShopPurchaseModal.Config()
        {
            AvatarLocators = CreatePrioritizedLocators(virtualPurchase.AvatarLocator, virtualPurchase.PurchaseInfo.FixedRewards),
            LocalizedName = virtualPurchase.LocalizedTitle,
            LocalizedDescription = virtualPurchase.LocalizedDescription,
            InformationPanels = infoPanels,
            ButtonConfig = new ConfirmableCurrencyPurchaseButton.Config()
            {
                ObservableText = new ObservableClass<string>(virtualPurchase.PurchaseInfo.LocalizedCost),
                ExecuteOnAttempt = canMakePurchase,
                ExecuteOnConfirm = tryPurchase
            }
        };

        ShopPurchaseModal modal = shopPurchaseFactory.Create(cfg, this);
        modal.OnRequestClose += closeModal;

        while (didPurchase == null && !hasCancelledModal)
        {
            yield return null;
        }

        // On cancel no currency has been withdrawn; the modal closes through the failure path and
        // the caller's lens is finished.
        if (hasCancelledModal)
        {
            modal.OnRequestClose -= closeModal;
            modal.ClosePurchaseModalWithFailure();

            if (toFinish != null)
            {
                toFinish.Finish();
            }

            yield break;
        }

        modal.OnRequestClose -= closeModal;

        // Short pause so the confirm button can animate before the modal closes.
        const float VirtualPurchaseButtonDelay = 0.3f;
        yield return new WaitForSeconds(VirtualPurchaseButtonDelay);

        modal.ClosePurchaseModalWithSuccess();

        // Grants the definition's fixed rewards, then collects them into the same transaction that
        // recorded the withdrawal.
        rewardManager.GetRewards(virtualPurchase.PurchaseInfo.FixedRewards, null);
        CollectedRewards collected = rewardManager.CollectRewards(econTransaction, 0);

        // A null origin is reported as NotFeatured.
        if (featureStoreItemOrigin != null)
        {
            econTransactionAnalyticsReporter.ReportStoreVirtualPurchaseTransaction(econTransaction, featureStoreItemOrigin.Value);
        }
        else
        {
            econTransactionAnalyticsReporter.ReportStoreVirtualPurchaseTransaction(econTransaction, FeaturedStoreItemOrigin.NotFeatured);
        }

        // The reward sequence starts but is not awaited; the caller's lens is finished right away.
        sequencePanelService.RewardSequence(collected, this);

        if (toFinish != null)
        {
            toFinish.Finish();
        }
    }

    /// <summary>
    /// Grants the fixed rewards under a new transaction, reports it as a rewarded ad with a fixed
    /// store tag, and returns the reward sequence promise so the video button can wait for it.
    /// </summary>
    private IPromise PostRewardedVideoAction(RewardedVideoInShop rewardedVideo, FeaturedStoreItemOrigin? featuredStoreItemOrigin, Lens toFinish = null)
    {
        EconTransaction econTransaction = econTransactionFactory.Create();
        rewardManager.GetRewards(rewardedVideo.RewardedVideoInShopInfo.FixedRewards, null);
        CollectedRewards collected = rewardManager.CollectRewards(econTransaction, 0);

        econTransactionAnalyticsReporter.ReportRewardedAdTransaction(econTransaction, "store_reward_video", true);

        var sequencePanelReward = sequencePanelService.RewardSequence(collected, this);

        if (toFinish != null)
        {
            toFinish.Finish();
        }

        return sequencePanelReward;
    }


    /// <summary>
    /// An override gives a one-element list; otherwise one locator is built per sorted reward,
    /// which is empty when there are no rewards.
    /// </summary>
    private List<IAvatarLocator> CreatePrioritizedLocators(IAvatarLocator avatarOverride = null, IFixedRewards fixedRewards = null)
    {
        if (avatarOverride != null)
        {
            return new List<IAvatarLocator>() {avatarOverride};
        }
        else
        {
            IEnumerable<IAvatarLocator> allLocators = GenerateLocators(SortRewards(fixedRewards));
            return allLocators.ToList();
        }
    }

    /// <summary>
    /// Falls back in order: the sprite override, the locator of the first sorted reward, then the
    /// unspecified-item sprite, so a locator is returned in every case.
    /// </summary>
    private IAvatarLocator CreatePrimaryLocator(Sprite avatarOverride = null, IFixedRewards fixedRewards = null)
    {
        if (avatarOverride != null)
        {
            return new SpriteAvatarLocator(avatarOverride);
        }
        else
        {
            if (fixedRewards != null)
            {
                IAvatarLocator target = GenerateLocators(SortRewards(fixedRewards)).FirstOrDefault();
                if (target != null)
                {
                    return target;
                }
            }
        }

        return new SpriteAvatarLocator(UnspecifiedItemAvatar);
    }

    /// <summary>
    /// Uses the override, else the title of the first sorted reward, else an empty string.
    /// </summary>
    private string CreateTitleFromRewards(string titleOverride = null, IFixedRewards fixedRewards = null)
    {
        if (titleOverride != null)
        {
            return titleOverride;
        }
        else
        {
            string target = GenerateTitles(SortRewards(fixedRewards)).FirstOrDefault();
            if (target != null)
            {
                return target;
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Uses the override, else the first sorted reward's description, else null.
    /// </summary>
    private string CreateDescriptionFromRewards(string descriptionOverride = null, IFixedRewards fixedRewards = null)
    {
        if (descriptionOverride != null)
        {
            return descriptionOverride;
        }
        else
        {
            string target = GenerateDescriptions(SortRewards(fixedRewards)).FirstOrDefault();
            if (target != null)
            {
                return target;
            }
        }

        return null;
    }

    /// <summary>
    /// Same fallback as the description, using short-description strings.
    /// </summary>
    private string CreateShortDescriptionFromRewards(string descriptionOverride = null, IFixedRewards fixedRewards = null)
    {
        if (descriptionOverride != null)
        {
            return descriptionOverride;
        }
        else
        {
            string target = GenerateShortDescriptions(SortRewards(fixedRewards)).FirstOrDefault();
            if (target != null)
            {
                return target;
            }
        }

        return null;
    }

    /// <summary>
    /// Each reward kind becomes a panel config with the reward's title and short description, then
    /// a panel from the factory. The sequence is lazy: panels are created when a caller enumerates
    /// it.
    /// </summary>
    private IEnumerable<IFinishableRectContent> GenerateRectContent(IEnumerable<object> fixedRewards)
    {
        return SelectRewards(fixedRewards,
            o =>
            {
                var cfg = new TextualDescriptorPanel.Config()
                {
                    LocalizedTitle = GetTitle(o),
                    LocalizedText = GetShortDescription(o)
                };
                return cfg;
            },
            o =>
            {
                var cfg = new TextualDescriptorPanel.Config()
                {
                    LocalizedTitle = GetTitle(o),
                    LocalizedText = GetShortDescription(o)
                };
                return cfg;
            },
            o =>
            {
                var cfg = new TextualDescriptorPanel.Config()
                {
                    LocalizedTitle = GetTitle(o),
                    LocalizedText = GetShortDescription(o)
                };
                return cfg;
            },
            o =>
            {
                var cfg = new TextualDescriptorPanel.Config()
                {
                    LocalizedTitle = GetTitle(o),
                    LocalizedText = GetShortDescription(o)
                };
                return cfg;
            },
            o =>
            {
                var cfg = new TextualDescriptorPanel.Config()
                {
                    LocalizedTitle = GetTitle(o),
                    LocalizedText = GetShortDescription(o)
                };
                return cfg;
            }).Select(o => textualDescriptorFactory.Create(o));
    }

    private IEnumerable<string> GenerateTitles(IEnumerable<object> fixedRewards)
    {
        return SelectRewards(fixedRewards, GetTitle, GetTitle, GetTitle, GetTitle, GetTitle);
    }

    private IEnumerable<string> GenerateShortDescriptions(IEnumerable<object> fixedRewards)
    {
        return SelectRewards(fixedRewards, GetShortDescription, GetShortDescription, GetShortDescription, GetShortDescription, GetShortDescription);
    }

    private IEnumerable<string> GenerateDescriptions(IEnumerable<object> fixedRewards)
    {
        return SelectRewards(fixedRewards, GetDescription, GetDescription, GetDescription, GetDescription, GetDescription);
    }

    /// <summary>
    /// Characters, weapons and crystals use their database avatar resource path; basic and premium
    /// currency use the panel's sprites.
    /// </summary>
    private IEnumerable<IAvatarLocator> GenerateLocators(IEnumerable<object> fixedRewards)
    {
        return SelectRewards<IAvatarLocator>(fixedRewards,
            c => new ResourceAvatarLocator(scriptableDatabase.GetCharacterBase(c.characterId).AvatarResourcePath),
            w => new ResourceAvatarLocator(scriptableDatabase.GetWeaponBase(w.weaponId).AvatarResourcePath),
            c => new ResourceAvatarLocator(scriptableDatabase.GetCrystalBase(c.crystalId).AvatarResourcePath),
            b => new SpriteAvatarLocator(BasicCurrencyAvatar), p => new SpriteAvatarLocator(PremiumCurrencyAvatar) 
        );
    }

    /// <summary>
    /// Localized keys are the entity's LocalizedID plus a suffix: _name, _description or
    /// _short_description, all in the content category.
    /// </summary>
    private string GetTitle(FixedCharacterReward r)
    {
        return localizationHelper.GetLocalizedString(scriptableDatabase.GetCharacterBase(r.characterId).LocalizedID + "_name", LocalizedTextCategory.content.ToString());
    }

    private string GetDescription(FixedCharacterReward r)
    {
        return localizationHelper.GetLocalizedString(scriptableDatabase.GetCharacterBase(r.characterId).LocalizedID + "_description", LocalizedTextCategory.content.ToString());
    }

    private string GetShortDescription(FixedCharacterReward r)
    {
        return localizationHelper.GetLocalizedString(scriptableDatabase.GetCharacterBase(r.characterId).LocalizedID + "_short_description", LocalizedTextCategory.content.ToString());
    }


    private string GetTitle(FixedCrystalReward r)
    {
        return localizationHelper.GetLocalizedString(scriptableDatabase.GetCrystalBase(r.crystalId).LocalizedID + "_name", LocalizedTextCategory.content.ToString());
    }

    private string GetDescription(FixedCrystalReward r)
    {
        return localizationHelper.GetLocalizedString(scriptableDatabase.GetCrystalBase(r.crystalId).LocalizedID + "_description", LocalizedTextCategory.content.ToString());
    }

    private string GetShortDescription(FixedCrystalReward r)
    {
        return localizationHelper.GetLocalizedString(scriptableDatabase.GetCrystalBase(r.crystalId).LocalizedID + "_short_description", LocalizedTextCategory.content.ToString());
    }

    private string GetTitle(FixedWeaponReward r)
    {
        return localizationHelper.GetLocalizedString(scriptableDatabase.GetWeaponBase(r.weaponId).LocalizedID + "_name", LocalizedTextCategory.content.ToString());
    }

    private string GetDescription(FixedWeaponReward r)
    {
        return localizationHelper.GetLocalizedString(scriptableDatabase.GetWeaponBase(r.weaponId).LocalizedID + "_description", LocalizedTextCategory.content.ToString());
    }

    private string GetShortDescription(FixedWeaponReward r)
    {
        return localizationHelper.GetLocalizedString(scriptableDatabase.GetWeaponBase(r.weaponId).LocalizedID + "_short_description", LocalizedTextCategory.content.ToString());
    }

    /// <summary>
    /// Any currency type other than basic uses the premium strings. The [#amount] tag in the
    /// localized text is replaced by the amount.
    /// </summary>
    private string GetTitle(Currency r)
    {
        if (r.Type == CurrencyType.BasicCurrency)
        {
            return FormatBasicCurrency(localizationHelper.GetLocalizedString("basic_currency_title", LocalizedTextCategory.shop.ToString()), r.Amount);
        }

        return FormatPremiumCurrency(localizationHelper.GetLocalizedString("premium_currency_title", LocalizedTextCategory.shop.ToString()), r.Amount);
    }

    private string GetDescription(Currency r)
    {
        if (r.Type == CurrencyType.BasicCurrency)
        {
            return FormatBasicCurrency(localizationHelper.GetLocalizedString("basic_currency_description", LocalizedTextCategory.shop.ToString()), r.Amount);
        }

        return FormatPremiumCurrency(localizationHelper.GetLocalizedString("premium_currency_description", LocalizedTextCategory.shop.ToString()), r.Amount);
    }

    private string GetShortDescription(Currency r)
    {
        if (r.Type == CurrencyType.BasicCurrency)
        {
            return FormatBasicCurrency(localizationHelper.GetLocalizedString("basic_currency_short_description", LocalizedTextCategory.shop.ToString()), r.Amount);
        }

        return FormatPremiumCurrency(localizationHelper.GetLocalizedString("premium_currency_short_description", LocalizedTextCategory.shop.ToString()), r.Amount);
    }

    /// <summary>
    /// Replaces every [#amount] tag with the amount; for example "Get [#amount]" with 500 gives
    /// "Get 500". The premium version below is identical.
    /// </summary>
    private string FormatBasicCurrency(string str, int amount)
    {
        // replace the localization markdown syntax [#amount] with actual amount
        var regex = GetCustomSyntaxRegex("amount", "amount");
        return Regex.Replace(str, regex, amount.ToString());
    }

    private string FormatPremiumCurrency(string str, int amount)
    {
        // replace the localization markdown syntax [#amount] with actual amount
        var regex = GetCustomSyntaxRegex("amount", "amount");
        return Regex.Replace(str, regex, amount.ToString());
    }

    /// <summary>
    /// Dispatches each reward by runtime type: character, then weapon, crystal and currency. Kinds
    /// whose selector is null are skipped, as are currency types other than basic and premium. The
    /// character selector is called without a null check, so callers must pass one when character
    /// rewards can occur. A null reward list yields nothing.
    /// </summary>
    private IEnumerable<T> SelectRewards<T>(IEnumerable<object> fixedRewards
        , Func<FixedCharacterReward, T> characterSelector = null
        , Func<FixedWeaponReward, T> weaponSelector = null
        , Func<FixedCrystalReward, T> crystalSelector = null
        , Func<Currency, T> basicCurrencySelector = null
        , Func<Currency, T> premiumCurrencySelector = null)
    {
        if (fixedRewards != null)
        {
            foreach (var o in fixedRewards)
            {
                FixedCharacterReward cr = o as FixedCharacterReward;
                if (cr != null)
                {
                    yield return characterSelector(cr);
                    continue;
                }

                FixedWeaponReward w = o as FixedWeaponReward;
                if (w != null && weaponSelector != null)
                {
                    yield return weaponSelector(w);
                    continue;
                }

                FixedCrystalReward c = o as FixedCrystalReward;
                if (c != null && crystalSelector != null)
                {
                    yield return crystalSelector(c);
                    continue;
                }

                Currency cu = o as Currency;
                if (cu != null)
                {
                    switch (cu.Type)
                    {
                        case CurrencyType.BasicCurrency:
                        {
                            if (basicCurrencySelector != null)
                            {
                                yield return basicCurrencySelector(cu);
                            }

                            continue;
                        }
                        case CurrencyType.PremiumCurrency:
                        {
                            if (premiumCurrencySelector != null)
                            {
                                yield return premiumCurrencySelector(cu);
                            }

                            break;
                        }
                        default:
                        {
                            continue;
                        }
                    }
                }
            }
        }
    }


    private IEnumerable<object> ToEnumerable(object o)
    {
        yield return o;
    }

    /// <summary>
    /// Yields characters, then weapons, crystals and currencies, each group sorted on its own; the
    /// first element drives the derived title, description and avatar. A null reward set yields
    /// nothing.
    /// </summary>
    private IEnumerable<object> SortRewards(IFixedRewards fixedRewards)
    {
        if (fixedRewards != null)
        {
            foreach (FixedCharacterReward o in Sorted(fixedRewards.FixedCharacterRewards))
            {
                yield return o;
            }

            foreach (FixedWeaponReward o in Sorted(fixedRewards.FixedWeaponRewards))
            {
                yield return o;
            }

            foreach (FixedCrystalReward o in Sorted(fixedRewards.FixedCrystalRewards))
            {
                yield return o;
            }

            foreach (Currency o in Sorted(fixedRewards.CurrencyRewards))
            {
                yield return o;
            }
        }
    }

    /// <summary>
    /// Characters: highest star tier first, then highest level.
    /// </summary>
    private IEnumerable<FixedCharacterReward> Sorted(IEnumerable<FixedCharacterReward> rewards)
    {
        return rewards.OrderByDescending(o => o.starTier).ThenByDescending(o => o.level);
    }

    /// <summary>
    /// Crystals: ascending by crystal id.
    /// </summary>
    private IEnumerable<FixedCrystalReward> Sorted(IEnumerable<FixedCrystalReward> rewards)
    {
        return rewards.OrderBy(o => o.crystalId);
    }

    /// <summary>
    /// Weapons: highest star tier first.
    /// </summary>
    private IEnumerable<FixedWeaponReward> Sorted(IEnumerable<FixedWeaponReward> rewards)
    {
        return rewards.OrderByDescending(o => o.starTier);
    }

    /// <summary>
    /// Currencies: descending by the Type value.
    /// </summary>
    private IEnumerable<Currency> Sorted(IEnumerable<Currency> rewards)
    {
        return rewards.OrderByDescending(o => o.Type);
    }

    public override void BeforeInactivation()
    {
        Initialize();
        base.BeforeInactivation();
        // Disabling scrolling also makes SwitchToTab and HighlightPurchase ignore calls while the
        // panel transitions out.
        ShopScrollRect.enabled = false;
    }

    public override void AfterInactivation()
    {
        Initialize();
        base.AfterInactivation();
        // Releases the HUD display requested in BeforeActivation; nulling it lets the next
        // activation request a new one.
        if (HUDHold != null)
        {
            HUDHold.Finish();
            HUDHold = null;
        }
    }

    public override void BeforeActivation()
    {
        Initialize();
        base.BeforeActivation();
        // Scrolling stays disabled until AfterActivation, so tab and highlight calls are ignored
        // during the transition in.
        ShopScrollRect.enabled = false;

        foreach (ShopTabButton tabButton in tabButtons)
        {
            tabButton.RebuildSprites();
            tabButton.SetSelectedState(tabButton.MyScriptable == currentTab);
        }

        // The guard keeps a single HUD display per activation cycle.
        if (HUDHold == null)
        {
            HUDHold = HUD.RequestLens(BankCurrencyPanel.PanelStyle.Small);
        }
    }

    public override void AfterActivation()
    {
        Initialize();
        base.AfterActivation();
        // Re-enables input, then starts the button and carousel rebuilds; the button rebuild
        // consumes any highlight left by Configure.
        ShopScrollRect.enabled = true;
        ButtonRebuildRoutine = StartCoroutine(RebuildPurchasableButtonsRoutine(null));
        FeaturesRebuildRoutine = StartCoroutine(RebuildFeaturesPanel());
    }

    /// <summary>
    /// Clears the carousel and tab buttons, stops both rebuild coroutines, finishes the remaining
    /// buttons from last to first, then destroys the panel object, so the instance is not reused
    /// after this.
    /// </summary>
    public override void CleanPanel()
    {
        base.CleanPanel();

        SaleWindow.Configure(null, false);

        foreach (ShopTabButton tabButton in tabButtons)
        {
            tabButton.CleanButton();
        }

        if (ButtonRebuildRoutine != null)
        {
            StopCoroutine(ButtonRebuildRoutine);
            ButtonRebuildRoutine = null;
        }

        if (FeaturesRebuildRoutine != null)
        {
            StopCoroutine(FeaturesRebuildRoutine);
            FeaturesRebuildRoutine = null;
        }

        while (shopPurchasableButtons.Count > 0)
        {
            IShopPurchasableButton button = shopPurchasableButtons[shopPurchasableButtons.Count - 1];
            shopPurchasableButtons.Remove(button);
            button.Finish();
        }

        //This class can be reused for different hubs... but we only have one hub. Don't have any time to find out how to get around this.
        Destroy(gameObject);
    }

    public class Factory
    {
        private IInstantiator instantiator;
        private BackButton.Factory backButtonFactory;
        private PanelNavigationController navController;

        public Factory(IInstantiator instantiator, BackButton.Factory backButtonFactory, PanelNavigationController navController)
        {
            this.instantiator = instantiator;
            this.backButtonFactory = backButtonFactory;
            this.navController = navController;
        }

        /// <summary>
        /// Instantiates the panel, pushes it onto the navigation stack, wires onCancel and a back
        /// button that pops the panel, detaches it from any parent and applies the entry
        /// configuration before returning it.
        /// </summary>
        public ShopPanelFlow Create(Action onClose, ShopEntranceConfiguration config)
        {
            var instance = Instantiate();

            navController.PushDepthPanel(instance);

            instance.onCancel = onClose;
            instance.backButton = backButtonFactory.Create(navController.PopPanel, navController.GetHighlight());

            instance.transform.SetParent(null);

            instance.Configure(config);

            return instance;
        }

        public ShopPanelFlow Instantiate()
        {
            // Loads the panel prefab from Resources and instantiates it through the injector so
            // its injected fields are filled.
            ShopPanelFlow panel = instantiator.InstantiatePrefabResourceForComponent<ShopPanelFlow>("Prefabs/UI/ShopPanelFlow");
            return panel;
        }
    }
}
