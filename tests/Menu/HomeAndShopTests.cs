using System.Collections.Generic;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.IAP;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;
using Zenject;

public class HomeAndShopTests : MenuTest
{
    private readonly List<string> errors = new List<string>();

    private DiContainer Bootstrap()
    {
        Application.logMessageReceived += (m, st, t) => { if (t == LogType.Exception || t == LogType.Error) errors.Add(m + st); };
        return MenuBoot.Bootstrap();
    }

    private static DiContainer OpenMenu(DiContainer bootstrap, out PanelNavigationController controller)
    {
        var container = MenuBoot.Menu(bootstrap).Container;
        controller = container.Resolve<PanelNavigationController>();
        return container;
    }

    [Fact]
    public void HomeOpensAnUnreadyCrystalForPremiumCurrencyOnlyWhenTheWalletHoldsEnough()
    {
        var bootstrap = Bootstrap();
        var container = OpenMenu(bootstrap, out PanelNavigationController controller);
        var inventory = container.Resolve<Inventory>();
        var ui = container.Resolve<InventoryUI>();
        var hud = container.Resolve<GameHud>();
        string crystal = inventory.AddCrystal(null, container.Resolve<RenroRiaScriptableDatabase>().GetCrystalBase("crystal_common"), false);
        var selection = CrystalSelection(container, out NavigableHomePanel home);
        Press(Shown(selection, crystal).Button);
        Press(selection.focusComp.FocusSelectMainButton);
        Press(selection.BackButton.Button);
        Assert.True(Engine.RunUntil(() => controller.CurrentPanel == (IPanel)home && !controller.NonInteractive, 300));
        var wrapper = (SelectableCrystalWrapper)ui.GetCrystalLoadOut().Element.Data;
        Assert.True(wrapper.GetRemainingTime() > 0);
        var button = home.PurchaseOpenButtonSlot.GetComponentInChildren<ConfirmableCurrencyPurchaseButton>();
        Engine.Step();
        int price = wrapper.Price.Current;
        Assert.True(price > 0);
        Assert.Equal("<style=\"PremiumCurrency\">" + price + "</style>", button.PriceText.text);

        inventory.WithdrawCurrency(null, CurrencyType.PremiumCurrency, inventory.GetCurrency(CurrencyType.PremiumCurrency));
        inventory.DepositCurrency(null, CurrencyType.PremiumCurrency, price - 1);
        Confirm(button);
        Engine.RunFor(1f);
        Assert.Equal(price - 1, inventory.GetCurrency(CurrencyType.PremiumCurrency));
        Assert.NotNull(inventory.GetCrystal(crystal));
        Assert.True(hud.HardCurrencyAnimator.GetBool("Wiggle"));
        Assert.False(hud.SoftCurrencyAnimator.GetBool("Wiggle"));

        inventory.DepositCurrency(null, CurrencyType.PremiumCurrency, 1);
        Confirm(button);
        Engine.RunFor(1f);
        Assert.Equal(0, inventory.GetCurrency(CurrencyType.PremiumCurrency));
        Assert.Null(inventory.GetCrystal(crystal));
        UnlockPanel unlock = null;
        Assert.True(Engine.RunUntil(() => (unlock = Object.FindObjectOfType<UnlockPanel>()) != null && unlock.IsFullyActive(), 120));
        Press(unlock);
        Assert.True(Engine.RunUntil(() => HudAmount(container, "Gems") == "0", 300));
        Assert.True(Engine.RunUntil(() => home.EmptyText.gameObject.activeSelf && home.PurchaseOpenButtonSlot.GetComponentInChildren<ConfirmableCurrencyPurchaseButton>() == null, 900));
        Assert.True(errors.Count == 0, string.Join("\n", errors));
    }

    [Fact]
    public void SendToShopDivesIntoTheShopInTheMenuAndElsewhereSetsTheFocusAndLoadsTheMenu()
    {
        UnityPurchasing.Reset();
        var bootstrap = Bootstrap();
        var container = MenuBoot.Menu(bootstrap).Container;
        var controller = container.Resolve<PanelNavigationController>();
        IPanel home = controller.CurrentPanel;
        Press(Hud(container, "Coins"));
        Engine.RunFor(1f);
        var shop = Object.FindObjectOfType<ShopPanelFlow>();
        Assert.NotNull(shop);
        Assert.Same(shop, controller.CurrentPanel);
        Assert.False(((NavigablePanel)home).AnimationHandle.activeSelf);
        Assert.True(errors.Count == 0, string.Join("\n", errors));
        Press(Field<BackButton>(shop, "backButton").Button);
        Engine.RunFor(1f);
        Assert.Same(home, controller.CurrentPanel);
        Assert.True(((NavigablePanel)home).AnimationHandle.activeSelf);
        Assert.False(shop.gameObject.activeSelf && shop.PanelAnimator.GetBool("Active"));

        var elsewhere = bootstrap.InstantiatePrefabResourceForComponent<GameHud>("Prefabs/UI/GameHud");
        string menuScene = bootstrap.Resolve<RenroRiaSceneDatabase>().Menu.Scene.RuntimePath;
        SceneRegistry.Register(menuScene, (scene) => new GameObject("MenuLoaded").AddComponent<SceneContext>());
        var pending = bootstrap.Resolve<PendingMenuManager>();
        Press(elsewhere.transform.Find("Coins").GetComponent<UnityEngine.UI.Button>());
        Assert.True(pending.HasPanelFocus);
        Assert.True(Engine.RunUntil(() => GameObject.Find("MenuLoaded") != null, 600));
        PendingFocus focus = pending.TryConsumeFocus();
        Assert.Same(elsewhere.shopPanel, focus.Panel);
        Assert.Equal("Shop", focus.Panel.name);
    }
}
