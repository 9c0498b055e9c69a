using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Zenject;

public class ShopBrowseTests : MenuTest
{
    private readonly List<string> errors = new List<string>();

    private DiContainer StartMenu()
    {
        Application.logMessageReceived += (m, st, t) => { if (t == LogType.Exception || t == LogType.Error) errors.Add(m + st); };
        return ProgramBoot.ToMenu(DataPath);
    }

    private static string Featured(ShopPanelFlow shop)
    {
        return shop.SaleWindow.CurrentWindowHandle.GetComponentInChildren<ShopFeature>().TitleText.text;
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
        ShopPanelFlow shop = ShopTab(StartMenu(), "Crystals");
        Assert.True(errors.Count == 0, string.Join("\n", errors));

        var rows = shop.ShopTabRow.transform.parent.Cast<Transform>().Select(r => r.GetComponentsInChildren<ShopTabButton>().Select(b => b.MyScriptable.TabID));
        Assert.Equal(new[] { "gems,coins,crystals", "offers" }, rows.Select(r => string.Join(",", r)));
        var features = shop.SaleWindow.GetComponentsInChildren<ShopFeature>(true).Select(f => f.TitleText.text).ToList();
        Assert.Equal(2, features.Count);
        Assert.StartsWith("com.dalrara.renroria.iap.gems_large", features[0]);
        Assert.StartsWith("Coins", features[1]);
        Assert.Same(features[0], Featured(shop));
        Press(shop.SaleWindow.NextInfoButtion);
        Engine.RunFor(1f);
        Assert.Same(features[1], Featured(shop));
        Press(shop.SaleWindow.PreviousInfoButton);
        Engine.RunFor(1f);
        Assert.Same(features[0], Featured(shop));
        Assert.Equal(new[] { "<style=\"PremiumCurrency\">90</style>", "<style=\"BasicCurrency\">800</style>", "<style=\"PremiumCurrency\">40</style>", "<style=\"PremiumCurrency\">75</style>" }, Texts(shop));

        Press(shop.GetComponentsInChildren<ShopTabButton>().Single(b => b.MyScriptable.TabID == "gems").Button);
        Engine.RunFor(3f);
        Assert.Equal(new[] { "com.dalrara.renroria.iap.gems_small", "com.dalrara.renroria.iap.gems_large" }, Texts(shop));
        Assert.True(errors.Count == 0, string.Join("\n", errors));
    }

    [Fact]
    public void ARequestedPurchaseOpensItsTabScrolledToItsHighlightedButton()
    {
        DiContainer menu = StartMenu();
        Press(Hud(menu, "Coins"));
        Engine.RunFor(3f);
        ShopPanelFlow shop = Object.FindObjectOfType<ShopPanelFlow>();

        Assert.True(shop.GetComponentsInChildren<ShopTabButton>().Single(b => b.MyScriptable.TabID == "coins").animator.GetBool("Selected"));
        var highlighted = Shown(shop).Select(t => t.GetComponent<ShopPurchasableButton>()).Single(b => b != null && b.name.StartsWith("Highlighted"));
        Assert.Equal("<style=\"PremiumCurrency\">50</style>", highlighted.PurchasablePriceText.text);
        Assert.Equal(1, highlighted.transform.GetSiblingIndex());
        Assert.True(highlighted.Animator.GetCurrentAnimatorStateInfo(0).IsName("ShopPurchasableButtonIdle"));
        Assert.Null(Field<object>(shop, "ButtonRebuildRoutine"));
        Transform holder = shop.ShopScrollRect.transform.GetChild(0);
        Assert.Equal(-(highlighted.transform.localPosition.y + highlighted.RectTransform.rect.yMax), holder.localPosition.y);
    }

    [Fact]
    public void WithoutTheLiveStoreDataTheShopWarnsOfTheConnection()
    {
        System.Action unserved = null;
        unserved = () => { Engine.FrameStarted -= unserved; WWW.ClearMappedFolders(); };
        Engine.FrameStarted += unserved;
        ShopPanelFlow shop = ShopTab(StartMenu(), "Crystals");

        Assert.Equal("Warning(Clone)", Shown(shop).Last().name);
        Assert.Equal(4, Texts(shop).Length);
    }
}
