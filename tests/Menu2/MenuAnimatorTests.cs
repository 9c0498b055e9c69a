using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Zenject;

public class MenuAnimatorTests : EngineTest
{
    [Fact]
    public void AHighlightedPurchaseShowsItselfThenItsNeighbours()
    {
        DiContainer menu = ProgramBoot.ToMenu(DataPath);
        menu.Resolve<GameHud>().SendToShopItem("crystal_gems_double");
        Engine.RunFor(3f);

        ShopPanelFlow shop = Object.FindObjectOfType<ShopPanelFlow>();
        var buttons = shop.ShopScrollRect.transform.GetChild(0).GetComponentsInChildren<ShopPurchasableButton>().Where(b => b.PurchasablePriceText.text != "").ToList();
        Assert.Equal(4, buttons.Count);
        Assert.All(buttons, b => Assert.True(b.Animator.GetCurrentAnimatorStateInfo(0).IsName("ShopPurchasableButtonIdle"), b.name));
        Assert.Null(Field<object>(shop, "ButtonRebuildRoutine"));
    }

    [Fact]
    public void RaisingTheTrayTellsItsButtonsTheTrayIsUp()
    {
        DiContainer menu = ProgramBoot.ToMenu(DataPath);
        NavOverlay overlay = menu.Resolve<PanelNavigationController>().NavOverlay;
        var panels = menu.Resolve<List<NavigablePanelScriptable>>();
        overlay.RequestTray(10, true, true);
        Engine.RunFor(1f);

        Assert.True(overlay.NavOverlayAnimator.GetCurrentAnimatorStateInfo(0).IsName("NavOverlayTrayActive"));
        var isTrayUp = typeof(NavigationTrayButton).GetField("isTrayUp", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        Assert.All(panels, p => Assert.True((bool)isTrayUp.GetValue(overlay.GetTrayButtonTransform(p).GetComponent<NavigationTrayButton>())));
    }
}
