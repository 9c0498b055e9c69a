using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Zenject;

public class CrystalSequenceTests : MenuTest
{
    [Fact]
    public void AReadyCrystalInTheHomeSlotOpensAtOnceShowingUnlockRewardAndCoinPanelsReleasingTheHudHold()
    {
        var errors = new List<string>();
        Application.logMessageReceived += (m, st, t) => { if (t == LogType.Exception || t == LogType.Error) errors.Add(m + st); };
        DiContainer menu = ProgramBoot.ToMenu(DataPath);
        var inventory = menu.Resolve<Inventory>();
        var ui = menu.Resolve<InventoryUI>();
        var hud = menu.Resolve<GameHud>();
        var controller = menu.Resolve<PanelNavigationController>();
        var home = (NavigableHomePanel)controller.GetPanel(menu.Resolve<List<NavigablePanelScriptable>>()[0]);
        string crystal = inventory.AddCrystal(null, menu.Resolve<RenroRiaScriptableDatabase>().GetCrystalBase("crystal_common"), true);
        ui.GetCrystalLoadOut().SetElement(ui.GetWrappedItem(crystal));
        int coins = inventory.GetCurrency(CurrencyType.BasicCurrency);
        int characters = inventory.GetAllCharacters().Count;

        Press(home.OpenCrystalButton);
        Assert.Null(inventory.GetCrystal(crystal));
        Assert.Equal(coins + 50, inventory.GetCurrency(CurrencyType.BasicCurrency));
        Assert.Equal(characters + 1, inventory.GetAllCharacters().Count);
        Assert.Equal(50, hud.GetSubtractedLensValue(CurrencyType.BasicCurrency));
        Animator held = home.GetComponentsInChildren<Animator>(true).Single(a => a.GetBool("Sequence"));
        UnlockPanel unlock = null;
        Assert.True(Engine.RunUntil(() => (unlock = Object.FindObjectOfType<UnlockPanel>()) != null && unlock.IsFullyActive(), 120));
        Press(unlock);
        Assert.True(Engine.RunUntil(() => Object.FindObjectsOfType<RewardPanel>().Any(p => p.IsFullyActive()), 600));
        Assert.Equal(50, hud.GetSubtractedLensValue(CurrencyType.BasicCurrency));
        Assert.True(Engine.RunUntil(() => Object.FindObjectsOfType<CoinRewardPanel>().Any(p => p.IsFullyActive()), 900));
        Assert.True(Engine.RunUntil(() => !held.GetBool("Sequence"), 900));
        Assert.Equal(0, hud.GetSubtractedLensValue(CurrencyType.BasicCurrency));
        Assert.True(errors.Count == 0, string.Join("\n", errors));
    }
}
