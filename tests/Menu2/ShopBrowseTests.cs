using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Zenject;

public class ShopBrowseTests : EngineTest
{
    private readonly List<string> errors = new List<string>();

    private ShopPanelFlow Open(System.Action<GameHud> send)
    {
        Application.logMessageReceived += (m, st, t) => { if (t == LogType.Exception || t == LogType.Error) errors.Add(m + st); };
        DiContainer menu = ProgramBoot.ToMenu(DataPath);
        send(menu.Resolve<GameHud>());
        Engine.RunFor(3f);
        Assert.True(errors.Count == 0, string.Join("\n", errors));
        return Object.FindObjectOfType<ShopPanelFlow>();
    }

    private static List<Transform> Shown(ShopPanelFlow shop)
    {
        return shop.ShopScrollRect.transform.GetChild(0).Cast<Transform>().Where(t => t.gameObject.activeInHierarchy).ToList();
    }

    private static string[] Texts(ShopPanelFlow shop)
    {
        return Shown(shop).Select(t => t.GetComponent<ShopPurchasableButton>()).Where(b => b != null)
            .Select(b => b.PurchasablePriceText.text.StartsWith("<") ? b.PurchasablePriceText.text : b.PurchasableTitleText.text).ToArray();
    }

    [Fact]
    public void TheShopLaysOutItsTabsCarouselAndOffersInOrder()
    {
        ShopPanelFlow shop = Open(hud => hud.SendToShopTab("crystals"));

        var rows = shop.ShopTabRow.transform.parent.Cast<Transform>().Select(r => r.GetComponentsInChildren<ShopTabButton>().Select(b => b.MyScriptable.TabID));
        Assert.Equal(new[] { "gems,coins,crystals", "offers" }, rows.Select(r => string.Join(",", r)));
        var features = shop.SaleWindow.GetComponentsInChildren<ShopFeature>(true).Select(f => f.TitleText.text).ToList();
        Assert.Equal(2, features.Count);
        Assert.StartsWith("com.dalrara.renroria.iap.gems_large", features[0]);
        Assert.StartsWith("Coins", features[1]);
        Assert.Equal(new[] { "<style=\"PremiumCurrency\">90</style>", "<style=\"BasicCurrency\">800</style>", "<style=\"PremiumCurrency\">40</style>", "<style=\"PremiumCurrency\">75</style>" }, Texts(shop));

        shop.GetComponentsInChildren<ShopTabButton>().Single(b => b.MyScriptable.TabID == "gems").Button.onClick.Invoke();
        Engine.RunFor(3f);
        Assert.Equal(new[] { "com.dalrara.renroria.iap.gems_small", "com.dalrara.renroria.iap.gems_large" }, Texts(shop));
        Assert.True(errors.Count == 0, string.Join("\n", errors));
    }

    [Fact]
    public void ARequestedPurchaseOpensItsTabScrolledToItsHighlightedButton()
    {
        ShopPanelFlow shop = Open(hud => hud.SendToShopItem("crystal_gems_double"));

        Assert.True(shop.GetComponentsInChildren<ShopTabButton>().Single(b => b.MyScriptable.TabID == "crystals").animator.GetBool("Selected"));
        var highlighted = Shown(shop).Select(t => t.GetComponent<ShopPurchasableButton>()).Single(b => b.name.StartsWith("Highlighted"));
        Assert.Equal("<style=\"PremiumCurrency\">75</style>", highlighted.PurchasablePriceText.text);
        Assert.Equal(3, highlighted.transform.GetSiblingIndex());
        Transform holder = shop.ShopScrollRect.transform.GetChild(0);
        Assert.Equal(-(highlighted.transform.localPosition.y + highlighted.RectTransform.rect.yMax), holder.localPosition.y);
    }

    [Fact]
    public void WithoutTheLiveStoreDataTheShopWarnsOfTheConnection()
    {
        System.Action unserved = null;
        unserved = () => { Engine.FrameStarted -= unserved; WWW.ClearMappedFolders(); };
        Engine.FrameStarted += unserved;
        ShopPanelFlow shop = Open(hud => hud.SendToShopTab("crystals"));

        Assert.Equal("Warning(Clone)", Shown(shop).Last().name);
        Assert.Equal(4, Texts(shop).Length);
    }
}
