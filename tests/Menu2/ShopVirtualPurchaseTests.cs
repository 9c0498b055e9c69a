using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Zenject;

public class ShopVirtualPurchaseTests : EngineTest
{
    private readonly List<string> errors = new List<string>();

    private ShopPanelFlow OpenShop(out Inventory inventory)
    {
        Application.logMessageReceived += (m, st, t) => { if (t == LogType.Exception || t == LogType.Error) errors.Add(m + st); };
        DiContainer menu = ProgramBoot.ToMenu(DataPath);
        inventory = menu.Resolve<Inventory>();
        var shop = menu.Resolve<ShopPanelFlow.Factory>().Create(() => { }, new ShopEntranceConfiguration() { StoreTabOverride = "coins", FeatureStoreItemOrigin = FeaturedStoreItemOrigin.NotFeatured });
        shop.SetActive(true);
        Engine.RunFor(2f);
        return shop;
    }

    private static ConfirmableCurrencyPurchaseButton OfferCoinsPack()
    {
        var offer = Object.FindObjectsOfType<ShopPurchasableButton>().Single((b) => b.PurchasablePriceText.text.Length > 0);
        offer.Button.onClick.Invoke();
        Engine.Run(10);
        return Object.FindObjectOfType<ShopPurchaseModal>().GetComponentInChildren<ConfirmableCurrencyPurchaseButton>();
    }

    [Fact]
    public void TwoTapsWithdrawThePriceAndShowTheRolledRewards()
    {
        OpenShop(out Inventory inventory);
        Assert.True(errors.Count == 0, string.Join("\n", errors));
        inventory.DepositCurrency(null, CurrencyType.PremiumCurrency, 60);
        int premium = inventory.GetCurrency(CurrencyType.PremiumCurrency);
        int basic = inventory.GetCurrency(CurrencyType.BasicCurrency);

        var button = OfferCoinsPack();
        button.ClickButton();
        Engine.Run(10);
        Assert.Equal(premium, inventory.GetCurrency(CurrencyType.PremiumCurrency));
        button.ClickButton();
        Assert.Equal(premium - 50, inventory.GetCurrency(CurrencyType.PremiumCurrency));
        Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<CoinRewardPanel>() != null, 120));
        Assert.Equal(basic + 1000, inventory.GetCurrency(CurrencyType.BasicCurrency));
        Assert.True(errors.Count == 0, string.Join("\n", errors));
    }

    [Fact]
    public void AShortWalletIsRefusedAtBothTaps()
    {
        OpenShop(out Inventory inventory);
        int premium = inventory.GetCurrency(CurrencyType.PremiumCurrency);
        Assert.True(premium < 50);
        int basic = inventory.GetCurrency(CurrencyType.BasicCurrency);

        var button = OfferCoinsPack();
        button.ClickButton();
        Engine.Run(10);
        button.ClickButton();
        Engine.RunFor(2f);
        Assert.Equal(premium, inventory.GetCurrency(CurrencyType.PremiumCurrency));
        Assert.Equal(basic, inventory.GetCurrency(CurrencyType.BasicCurrency));
        Assert.Null(Object.FindObjectOfType<CoinRewardPanel>());
        Assert.NotNull(Object.FindObjectOfType<ShopPurchaseModal>());
        Assert.True(errors.Count == 0, string.Join("\n", errors));
    }
}
