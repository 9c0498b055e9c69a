using DALRARA.SwitchBlade.Util.Lenses;
using UnityEngine;
using Xunit;
using Zenject;

public class HudTests : MenuTest
{
    [Fact]
    public void StrongestLensSetsVisibilityAndTheDisplayCountsToTheWalletLessHeldAmounts()
    {
        var container = Menu(out Inventory inventory);
        var hud = container.Resolve<GameHud>();
        var low = hud.RequestLens(1, false, false);
        var high = hud.RequestLens(5, true, false);
        Assert.True(hud.Animator.GetBool("Active"));
        Assert.False(hud.CanvasGroup.interactable);
        high.Finish();
        Assert.False(hud.Animator.GetBool("Active"));
        low.Finish();
        Assert.True(hud.CanvasGroup.interactable);

        int wallet = inventory.GetCurrency(CurrencyType.BasicCurrency);
        Assert.Equal(wallet.ToString(), HudAmount(container, "Coins"));
        Assert.Equal(inventory.GetCurrency(CurrencyType.PremiumCurrency).ToString(), HudAmount(container, "Gems"));

        CurrencyDisplayLens hold = hud.RequestCurrencyDisplayLens(1, 100, CurrencyType.BasicCurrency, true);
        Assert.Equal((wallet - 100).ToString(), HudAmount(container, "Coins"));
        hold.Finish();
        Engine.Step();
        Assert.NotEqual(wallet.ToString(), HudAmount(container, "Coins"));
        Assert.True(Engine.RunUntil(() => HudAmount(container, "Coins") == wallet.ToString(), 300));
    }
}
