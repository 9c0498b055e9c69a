using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Zenject;

public class ShopVirtualPurchaseTests : MenuTest
{
    private readonly List<string> errors = new List<string>();

    private DiContainer OpenShop(out Inventory inventory)
    {
        Application.logMessageReceived += (m, st, t) => { if (t == LogType.Exception || t == LogType.Error) errors.Add(m + st); };
        DiContainer menu = ProgramBoot.ToMenu(DataPath);
        inventory = menu.Resolve<Inventory>();
        Press(Hud(menu, "Coins"));
        Engine.RunFor(3f);
        return menu;
    }

    private static ConfirmableCurrencyPurchaseButton Offer(string price)
    {
        var offer = Object.FindObjectsOfType<ShopPurchasableButton>().Single((b) => b.gameObject.activeInHierarchy && b.PurchasablePriceText.text == price);
        Press(offer.Button);
        Engine.Run(10);
        return Object.FindObjectOfType<ShopPurchaseModal>().GetComponentInChildren<ConfirmableCurrencyPurchaseButton>();
    }

    [Fact]
    public void TwoTapsWithdrawThePriceAndShowTheRolledRewardsOnTheHudThenTheCoinsBuyACrystal()
    {
        DiContainer menu = OpenShop(out Inventory inventory);
        Assert.True(errors.Count == 0, string.Join("\n", errors));
        inventory.DepositCurrency(null, CurrencyType.PremiumCurrency, 60);
        int premium = inventory.GetCurrency(CurrencyType.PremiumCurrency);
        int basic = inventory.GetCurrency(CurrencyType.BasicCurrency);

        var button = Offer("<style=\"PremiumCurrency\">50</style>");
        Press(button.Button);
        Engine.Run(10);
        Assert.Equal(premium, inventory.GetCurrency(CurrencyType.PremiumCurrency));
        Press(button.Button);
        Assert.Equal(premium - 50, inventory.GetCurrency(CurrencyType.PremiumCurrency));
        Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<CoinRewardPanel>() != null, 120));
        Assert.Equal(basic + 1000, inventory.GetCurrency(CurrencyType.BasicCurrency));
        Assert.True(Engine.RunUntil(() => HudAmount(menu, "Coins") == (basic + 1000).ToString() && HudAmount(menu, "Gems") == (premium - 50).ToString(), 900));

        int crystals = inventory.GetAllCrystals().Count;
        Press(Object.FindObjectOfType<ShopPanelFlow>().GetComponentsInChildren<ShopTabButton>().Single(b => b.MyScriptable.TabID == "crystals").Button);
        Engine.RunFor(3f);
        Confirm(Offer("<style=\"BasicCurrency\">800</style>"));
        Assert.Equal(basic + 200, inventory.GetCurrency(CurrencyType.BasicCurrency));
        Assert.True(Engine.RunUntil(() => inventory.GetAllCrystals().Count == crystals + 1, 600));
        Assert.True(errors.Count == 0, string.Join("\n", errors));
    }

    [Fact]
    public void AShortWalletIsRefusedAtBothTapsAndTheHudWigglesItsGems()
    {
        DiContainer menu = OpenShop(out Inventory inventory);
        int premium = inventory.GetCurrency(CurrencyType.PremiumCurrency);
        Assert.True(premium < 50);
        int basic = inventory.GetCurrency(CurrencyType.BasicCurrency);

        Confirm(Offer("<style=\"PremiumCurrency\">50</style>"));
        Engine.RunFor(2f);
        Assert.Equal(premium, inventory.GetCurrency(CurrencyType.PremiumCurrency));
        Assert.Equal(basic, inventory.GetCurrency(CurrencyType.BasicCurrency));
        Assert.Null(Object.FindObjectOfType<CoinRewardPanel>());
        Assert.NotNull(Object.FindObjectOfType<ShopPurchaseModal>());
        Assert.True(menu.Resolve<GameHud>().HardCurrencyAnimator.GetBool("Wiggle"));
        Assert.True(errors.Count == 0, string.Join("\n", errors));
    }
}
