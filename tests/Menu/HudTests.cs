using DALRARA.SwitchBlade.Util.Lenses;
using TMPro;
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
        hud.Initialize();
        var low = hud.RequestLens(1, false, false);
        var high = hud.RequestLens(5, true, false);
        Assert.True(hud.Animator.GetBool("Active"));
        Assert.False(hud.CanvasGroup.interactable);
        high.Finish();
        Assert.False(hud.Animator.GetBool("Active"));
        low.Finish();
        Assert.True(hud.CanvasGroup.interactable);

        TextMeshProUGUI text = CurrencyDisplayText(container);
        int wallet = inventory.GetCurrency(CurrencyType.BasicCurrency);
        Assert.Equal(wallet.ToString(), text.text);

        CurrencyDisplayLens hold = hud.RequestCurrencyDisplayLens(1, 100, CurrencyType.BasicCurrency, true);
        Assert.Equal((wallet - 100).ToString(), text.text);
        hold.Finish();
        Engine.Step();
        Assert.NotEqual(wallet.ToString(), text.text);
        Assert.True(Engine.RunUntil(() => text.text == wallet.ToString(), 300));

    }
}
