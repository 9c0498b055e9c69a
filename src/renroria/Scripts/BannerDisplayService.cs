using System;
using System.Linq;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util.Promise;
using UnityEngine;

public class BannerDisplayService : MonoBehaviour
{
    const string ShownKey = "LiveOpsBannerShown_";

    [SwitchBladeInject]
    private MMMAnnouncementDatabase announcements;
    [SwitchBladeInject]
    private LiveOpsBanner.Factory bannerFactory;
    [SwitchBladeInject]
    private PanelNavigationController navController;

    public IPromise<LiveOpsBanner> TryCreateBanner()
    {
        var result = new Deferred<LiveOpsBanner>();
        var announcement = announcements.Announcements.FirstOrDefault((a) => PlayerPrefs.GetInt(ShownKey + a.Id, 0) == 0);
        if (announcement == null)
        {
            result.Reject(new Exception("No announcement to show"));
            return result;
        }

        PlayerPrefs.SetInt(ShownKey + announcement.Id, 1);
        var banner = bannerFactory.Create(new LiveOpsBanner.Config
        {
            Avatar = Resources.Load<Sprite>(announcement.LocalizedBanner)
        });
        banner.EngagePromise.Done(() => Engage(announcement));
        result.Resolve(banner);
        return result;
    }

    void Engage(MMMLiveOpsAnnouncement announcement)
    {
        switch (announcement.AnnouncementType)
        {
            case LiveOpsAnnouncementType.GoToIAPStore:
                var shop = announcement.NavigationPanel ?? Resources.Load<NavigablePanelScriptable>("ScriptableObjects/NavigablePanels/Shop");
                navController.ChangePanel(shop, new BasicActionResponse<ShopEntranceConfiguration>(new ShopEntranceConfiguration
                {
                    StoreTabOverride = string.IsNullOrEmpty(announcement.StoreTabOverride) ? null : announcement.StoreTabOverride,
                    StorePurchaseIdOverride = string.IsNullOrEmpty(announcement.StorePurchaseIdOverride) ? null : announcement.StorePurchaseIdOverride,
                    FeatureStoreItemOrigin = FeaturedStoreItemOrigin.StoreBanner
                }));
                break;
            case LiveOpsAnnouncementType.GoToUrl:
                var url = announcement.Url.PlatformSpecificOverrides
                    .Where((o) => Application.platform.ToString().StartsWith(o.Platform.ToString()))
                    .Select((o) => o.Url)
                    .FirstOrDefault() ?? announcement.Url.Url;
                Application.OpenURL(url);
                break;
            case LiveOpsAnnouncementType.GoToNavigationPanel:
                if (announcement.NavigationPanel != null)
                {
                    navController.ChangePanel(announcement.NavigationPanel);
                }
                break;
        }
    }
}
