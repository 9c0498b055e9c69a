using System.Collections.Generic;
using DALRARA.SwitchBlade.Util.Promise;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Zenject;

// The menu started as ProgramBoot starts it, today, inside the summer event's window of the locally served live ops.
public class LiveOpsBannerTests : MenuTest
{
    private readonly List<string> log = new List<string>();

    private DiContainer SummerEventMenu()
    {
        Application.logMessageReceived += (m, st, t) => log.Add(t + " " + m);
        Program.Setup(DataPath);
        DebugLaunchConfig config = new DebugLaunchConfig { SaveProfileOption = DebugSaveProfileOption.StartAfterTutorial };
        new ZenjectSceneLoader(new DiContainer()).LoadSceneAsync("SceneStart", LoadSceneMode.Single,
            container => container.Bind<DebugLaunchConfig>().FromInstance(config).WhenInjectedInto(typeof(MMMStartSceneInstaller)));
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "SceneMenu", 900));
        return ProgramBoot.Scene("SceneMenu");
    }

    private static LiveOpsBanner ShownBanner()
    {
        LiveOpsBanner banner = null;
        Assert.True(Engine.RunUntil(() => (banner = UnityEngine.Object.FindObjectOfType<LiveOpsBanner>()) != null && banner.ShownState.IsInSelectedState && banner.InteractionGroup.interactable, 600));
        return banner;
    }

    private static void Engage(LiveOpsBanner banner)
    {
        Press(banner.Image.GetComponent<UnityEngine.UI.Button>());
    }

    [Fact]
    public void TheEventAnnouncementIsShownOnceAndEngagingItGoesToItsPanel()
    {
        DiContainer menu = SummerEventMenu();
        var controller = menu.Resolve<PanelNavigationController>();
        IPanel home = controller.CurrentPanel;
        LiveOpsBanner banner = ShownBanner();
        Assert.Same(Resources.Load<Sprite>("LiveOps/summer_event_banner"), banner.Image.sprite);
        Assert.Equal(1, PlayerPrefs.GetInt("LiveOpsBannerShown_SummerEvent", 0));
        Assert.Same(home, controller.CurrentPanel);

        Engage(banner);
        Assert.True(Engine.RunUntil(() => banner == null, 300));
        Assert.True(banner.EngagePromise.IsResolved());
        var play = Resources.Load<NavigablePanelScriptable>("ScriptableObjects/NavigablePanels/Play");
        Assert.Same(controller.GetPanel(play), controller.CurrentPanel);
        Assert.True(menu.Resolve<BannerDisplayService>().TryCreateBanner().IsRejected());
        Assert.DoesNotContain(log, l => l.StartsWith("Error") || l.StartsWith("Exception"));
    }

    [Fact]
    public void ADismissedBannerLeavesThePanelAndAUrlAnnouncementOpensItsPlatformsAddress()
    {
        DiContainer menu = SummerEventMenu();
        var controller = menu.Resolve<PanelNavigationController>();
        IPanel home = controller.CurrentPanel;
        LiveOpsBanner banner = ShownBanner();
        Press(banner.transform.Find("Close").GetComponent<UnityEngine.UI.Button>());
        Assert.True(Engine.RunUntil(() => banner == null, 300));
        Assert.True(banner.EngagePromise.IsRejected());
        Assert.Same(home, controller.CurrentPanel);

        MMMLiveOpsAnnouncement announcement = menu.Resolve<MMMAnnouncementDatabase>().Announcements.Find(a => a.Id == "SummerEvent");
        announcement.AnnouncementType = LiveOpsAnnouncementType.GoToUrl;
        announcement.Url.Url = "https://example.test/summer";
        announcement.Url.PlatformSpecificOverrides.Add(new PlatformUrlOverride { Platform = LiveOpsAnnouncementPlatform.Android, Url = "https://example.test/summer-android" });
        foreach (RuntimePlatform platform in new[] { RuntimePlatform.LinuxPlayer, RuntimePlatform.Android })
        {
            Application.platform = platform;
            PlayerPrefs.DeleteKey("LiveOpsBannerShown_SummerEvent");
            IPromise<LiveOpsBanner> created = menu.Resolve<BannerDisplayService>().TryCreateBanner();
            Engine.Step();
            created.Result.Show();
            Assert.Same(created.Result, ShownBanner());
            Engage(created.Result);
            Assert.True(Engine.RunUntil(() => created.Result == null, 300));
        }
        Assert.Contains("Log Application.OpenURL https://example.test/summer", log);
        Assert.Contains("Log Application.OpenURL https://example.test/summer-android", log);
        Assert.Same(home, controller.CurrentPanel);
    }

    [Fact]
    public void AStoreAnnouncementOpensTheShopOnTheTabOfItsPurchaseWithThePurchaseHighlighted()
    {
        DiContainer menu = SummerEventMenu();
        LiveOpsBanner banner = ShownBanner();
        MMMLiveOpsAnnouncement announcement = menu.Resolve<MMMAnnouncementDatabase>().Announcements.Find(a => a.Id == "SummerEvent");
        announcement.AnnouncementType = LiveOpsAnnouncementType.GoToIAPStore;
        announcement.NavigationPanel = null;
        announcement.StorePurchaseIdOverride = "crystal_gems_double";

        Engage(banner);
        Engine.RunFor(3f);
        ShopPanelFlow shop = UnityEngine.Object.FindObjectOfType<ShopPanelFlow>();
        Assert.Same(shop, menu.Resolve<PanelNavigationController>().CurrentPanel);
        Assert.True(System.Array.Find(shop.GetComponentsInChildren<ShopTabButton>(), b => b.MyScriptable.TabID == "crystals").animator.GetBool("Selected"));
        Assert.Single(shop.GetComponentsInChildren<ShopPurchasableButton>(), b => b.name.StartsWith("Highlighted"));
    }
}
