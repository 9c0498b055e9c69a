/*
 * Shop tab in the navigation tray that, once activated or poked by a tab button, opens a shop
 * depth panel on a chosen landing tab. OpenShop picks the landing configuration from a one-shot
 * pending tab, or else from the panel's additional configuration. With neither, nothing opens.
 */
using DALRARA.SwitchBlade;
using UnityEngine;
using UnityEngine.UI;

public class NavigableShopPanel : NavigablePanel
{
    public ScrollRect ShopScrollRect;

    public LayoutGroup MainPanelMargins;

    private ShopTabScriptable pendingTab;

    [SwitchBladeInject]
    private ShopPanelFlow.Factory shopPanelFlowFactory;

    [SwitchBladeInject]
    private PendingMenuManager pendingMenuManager;
    private IDepthPanel depthPanel;

    public ShopTabScriptable CurrencyTab;

    public string panelLocalizedId { get { return "Shop"; } }

    protected override void Initialized()
    {
        MainPanelMargins.padding.top = Mathf.RoundToInt(UserInterfaceConstants.GameHUDTopMargin);
        MainPanelMargins.padding.bottom = Mathf.RoundToInt(
            UserInterfaceConstants.NavOverlayWholeMargin);
    }

    public void OpenShop()
    {
        ShopEntranceConfiguration potentialLandingTab = null;

        // A pending tab wins and is used once: it becomes a non-featured entry on that tab and is
        // then cleared.
        if (pendingTab != null)
        {
            potentialLandingTab = new ShopEntranceConfiguration()
            {
                StoreTabOverride = pendingTab.TabID,
                FeatureStoreItemOrigin = FeaturedStoreItemOrigin.NotFeatured,
            };

            pendingTab = null;
        }
        else if (AdditionalConfiguration != null)
        {
            ShopEntranceConfiguration shopConfig = null;
            // The additional configuration is cleared only if it resolves to a shop entrance
            // configuration; otherwise it stays set.
            if (AdditionalConfiguration.TryResolve(out shopConfig))
            {
                potentialLandingTab = shopConfig;
                AdditionalConfiguration = null;
            }
        }
        else
        {
            potentialLandingTab = null;
        }

        // Diving happens only when a landing configuration was found.
        if (potentialLandingTab != null)
        {
            SetDive(true);
            depthPanel = shopPanelFlowFactory.Create(FinishDive, potentialLandingTab);
            depthPanel.SetActive(true);
        }
    }

    public void FinishDive()
    {
        SetDive(false);
        depthPanel.SetActive(false);
    }

    public override void BeforeInactivation()
    {
        ShopScrollRect.enabled = false;
    }

    public override void BeforeActivation()
    {
        base.BeforeActivation();
        // Scrolling stays off during the transition and is turned back on in AfterActivation.
        ShopScrollRect.enabled = false;
    }

    public override void AfterActivation()
    {
        ShopScrollRect.enabled = true;
        OpenShop();
    }

    public void SetPendingTab(ShopTabScriptable setTo)
    {
        pendingTab = setTo;
    }
}
