using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using Zenject;

public class ShopPurchaseTests : MenuTest
{
    private const string Sku = "com.dalrara.renroria.iap.gems_small";
    private readonly List<string> errors = new List<string>();
    private bool billingAsked;
    private Inventory inventory;
    private AdTimerManager timers;

    private ShopPanelFlow OpenShop(string currency)
    {
        Application.logMessageReceived += (m, st, t) =>
        {
            billingAsked |= m.StartsWith("IAP: Purchasing product");
            if (t == LogType.Exception || t == LogType.Error) errors.Add(m + st);
        };
        DiContainer menu = ProgramBoot.ToMenu(DataPath);
        inventory = menu.Resolve<Inventory>();
        timers = menu.Resolve<AdTimerManager>();
        Press(Hud(menu, currency));
        Engine.RunFor(3f);
        Assert.True(errors.Count == 0, string.Join("\n", errors));
        return Object.FindObjectOfType<ShopPanelFlow>();
    }

    private ConfirmableCurrencyPurchaseButton BuyGemsSmall()
    {
        OpenShop("Gems");
        Press(Object.FindObjectsOfType<ShopPurchasableButton>().Single(b => b.PurchasableTitleText.text == Sku).Button);
        Engine.Run(10);
        var button = Object.FindObjectOfType<ShopPurchaseModal>().GetComponentInChildren<ConfirmableCurrencyPurchaseButton>();
        Confirm(button);
        Assert.True(Engine.RunUntil(() => billingAsked, 60));
        return button;
    }

    [Fact]
    public void TheStoresUnpaidAnswerEndsInTheFailureStateWithoutRewards()
    {
        var button = BuyGemsSmall();
        int premium = inventory.GetCurrency(CurrencyType.PremiumCurrency);

        Assert.True(Engine.RunUntil(() => button.FailureComp.fillAmount >= 1f, 60));
        Engine.RunFor(2f);
        Assert.Equal(premium, inventory.GetCurrency(CurrencyType.PremiumCurrency));
        Assert.Null(Object.FindObjectOfType<CoinRewardPanel>());
    }

    [Fact]
    public void APaidPurchaseGrantsTheSkusRewardsAndShowsThemInSequence()
    {
        var button = BuyGemsSmall();
        int premium = inventory.GetCurrency(CurrencyType.PremiumCurrency);

        Assert.True(UnityPurchasing.CompletePurchase(Sku));
        Assert.Equal(premium + 100, inventory.GetCurrency(CurrencyType.PremiumCurrency));
        Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<CoinRewardPanel>() != null, 120));
        Assert.Equal(0f, button.FailureComp.fillAmount);
        Assert.True(errors.Count == 0, string.Join("\n", errors));
    }

    [Fact]
    public void TheRewardedVideoGrantsItsCoinsAndStartsTheCooldownTheButtonShows()
    {
        OpenShop("Coins");
        var video = Object.FindObjectsOfType<ShopRewardedVideoButton>().Single(b => b.gameObject.activeInHierarchy);
        int basic = inventory.GetCurrency(CurrencyType.BasicCurrency);
        Assert.True(timers.IsVideoRewardReady(VideoAdCooldownType.CoinRewardCooldown));
        Assert.Equal(0f, video.DarkenMask.GetComponent<CanvasGroup>().alpha);

        Press(video.Button);
        Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<CoinRewardPanel>() != null, 120));
        Assert.Equal(basic + 50, inventory.GetCurrency(CurrencyType.BasicCurrency));
        Assert.True(Engine.RunUntil(() => !timers.IsVideoRewardReady(VideoAdCooldownType.CoinRewardCooldown), 600));
        System.Threading.Thread.Sleep(1100);
        Engine.Run(2);
        Assert.Equal(1f, video.DarkenMask.GetComponent<CanvasGroup>().alpha);
        Assert.Equal(timers.VideoAdRewardCooldownRemaining(VideoAdCooldownType.CoinRewardCooldown), video.RemainingTime.text);
        Assert.NotEmpty(video.RemainingTime.text);
        Assert.True(errors.Count == 0, string.Join("\n", errors));
    }
}
