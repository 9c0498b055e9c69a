using System.Collections.Generic;
using System.Linq;
using DALRARA.SwitchBlade.Util.Lenses;
using UnityEngine;
using Xunit;
using Zenject;

public class InventoryUITests : MenuTest
{
    [Fact]
    public void TeamSlotEquipsIntoTheLoadoutAndWeaponSlotsFollowTheInventory()
    {
        var container = Menu();
        var inventory = container.Resolve<Inventory>();
        var database = container.Resolve<RenroRiaScriptableDatabase>();
        var ui = container.Resolve<InventoryUI>();
        string legend = inventory.AddCharacter(null, database.GetCharacterBase("hero_legend"), 3, 4);
        string sword = inventory.AddWeapon(null, database.GetWeaponBase("red_sword"), 1, 2, true, false);

        var loadout = ui.GetCharacterLoadOut();
        Assert.Same(loadout, ui.GetCharacterLoadOut());
        Assert.Same(loadout[1], loadout[0].NextSlot);
        Assert.Same(loadout[loadout.Count - 1], loadout[0].PreviousSlot);
        int changes = 0;
        loadout[2].SlotChanged += () => changes++;
        var characters = ui.GetAllCharacters();
        var legendLens = characters.First((c) => c.Data.InstanceID == legend);
        loadout[2].SetElement(legendLens);
        Assert.Equal(1, changes);
        Assert.Equal(legend, inventory.GetCharacterLoadOut()[2].SlottedItem);
        Assert.Equal(legend, loadout[2].Element.Data.InstanceID);
        Assert.Same(loadout[2], ui.GetWrappedSlottedItem(legend));
        Assert.True(legendLens.Data.InUse);

        var blue = characters.First((c) => c.Data.InstanceID == inventory.GetAllCharacters()[0].ItemInformation.InstanceID);
        var weaponSlot = (UIWeaponSlot)((SelectableCharacterWrapper)blue.Data).GetWeaponLoadOut()[1];
        Assert.Equal(WeaponType.weapon, weaponSlot.WeaponType);
        Assert.True(ui.GetWrappedItem(sword).Data.ValidateSubCategory(weaponSlot));
        weaponSlot.SetElement(ui.GetWrappedItem(sword));
        Assert.True(inventory.IsWeaponEquipped(sword));
        var slotted = (UIWeaponSlot)ui.GetWrappedSlottedItem(sword);
        Assert.Equal(sword, slotted.Element.Data.InstanceID);
        slotted.SetElement(null);
        Assert.False(inventory.IsWeaponEquipped(sword));
        Assert.Null(ui.GetWrappedSlottedItem(sword));
        Assert.Null(ui.GetWrappedItem("missing"));

        foreach (var lens in characters)
        {
            lens.Finish();
        }
    }

    [Fact]
    public void SortMetricsOrderTheWrappedItems()
    {
        var container = Menu();
        var inventory = container.Resolve<Inventory>();
        var database = container.Resolve<RenroRiaScriptableDatabase>();
        var ui = container.Resolve<InventoryUI>();
        string legend = inventory.AddCharacter(null, database.GetCharacterBase("hero_legend"), 2, 5);
        string first = inventory.GetAllCharacters()[0].ItemInformation.InstanceID;
        inventory.LevelCharacter(null, first, 7);
        inventory.FlagCharacterAsOld(first);
        var slot = ui.GetCharacterLoadOut()[0];

        List<string> Order<T>() where T : ISelectionSortingMetric
        {
            return container.Resolve<T>().GetSortedElements(ui.GetAllCharacters(), slot).Select((e) => e.Data.InstanceID).ToList();
        }

        Assert.True(Order<SelectionSortingByStarRating>().IndexOf(legend) < Order<SelectionSortingByStarRating>().IndexOf(first));
        Assert.Equal(first, Order<SelectionSortingByLevel>()[0]);
        Assert.NotEqual(first, Order<SelectionSortingByNew>()[0]);
        Assert.NotEqual(legend, Order<SelectionSortingByEquipped>()[0]);
    }

    [Fact]
    public void BreadcrumbsCountNewItemsLessTheOverrides()
    {
        var container = Menu();
        var inventory = container.Resolve<Inventory>();
        var database = container.Resolve<RenroRiaScriptableDatabase>();
        var ui = container.Resolve<InventoryUI>();
        var breadcrumbs = container.Resolve<BreadcrumbManager>();
        int startCharacters = breadcrumbs.GetObservable(BreadcrumbType.CHARACTER).Current;
        foreach (var lens in ui.GetAllCrystals().Concat(ui.GetAllWeapons()))
        {
            lens.Data.FlagAsOld();
        }
        string crystal = inventory.AddCrystal(null, database.GetCrystalBase("crystal_common"), false);
        inventory.AddWeapon(null, database.GetWeaponBase("red_sword"), 1, 1, true, false);
        breadcrumbs.UpdateTotals();
        Assert.Equal(1, breadcrumbs.GetObservable(BreadcrumbType.CRYSTAL).Current);
        Assert.Equal(1, breadcrumbs.GetObservable(BreadcrumbType.WEAPON).Current);

        var crystalLens = ui.GetWrappedItem(crystal);
        Lens hold = breadcrumbs.RequestOverrideLens(crystalLens.Data);
        Assert.Equal(0, breadcrumbs.GetObservable(BreadcrumbType.CRYSTAL).Current);
        hold.Finish();
        Assert.Equal(1, breadcrumbs.GetObservable(BreadcrumbType.CRYSTAL).Current);

        crystalLens.Data.FlagAsOld();
        foreach (var lens in ui.GetAllCharacters())
        {
            lens.Data.FlagAsOld();
        }
        breadcrumbs.UpdateTotals();
        Assert.Equal(0, breadcrumbs.GetObservable(BreadcrumbType.CRYSTAL).Current);
        Assert.True(startCharacters > 0);
        Assert.Equal(0, breadcrumbs.GetObservable(BreadcrumbType.CHARACTER).Current);
    }

    [Fact]
    public void CrystalSlotStartsTheTimerAndOpeningRunsTheCrystalSequence()
    {
        var container = Menu();
        var inventory = container.Resolve<Inventory>();
        var database = container.Resolve<RenroRiaScriptableDatabase>();
        var ui = container.Resolve<InventoryUI>();
        string crystal = inventory.AddCrystal(null, database.GetCrystalBase("crystal_common"), false);
        var slot = ui.GetCrystalLoadOut();
        Assert.Null(slot.Element);
        int changes = 0;
        slot.SlotChanged += () => changes++;
        slot.SetElement(ui.GetWrappedItem(crystal));
        Assert.Equal(1, changes);
        var wrapper = (SelectableCrystalWrapper)slot.Element.Data;
        Assert.InRange(wrapper.GetRemainingTime(), 3500f, 3600f);
        Assert.Same(slot, ui.GetWrappedSlottedItem(crystal));

        int coins = inventory.GetCurrency(CurrencyType.BasicCurrency);
        int characters = inventory.GetAllCharacters().Count;
        wrapper.OpenCrystal(null);
        Assert.Null(inventory.GetCrystal(crystal));
        Assert.Equal(coins + 50, inventory.GetCurrency(CurrencyType.BasicCurrency));
        Assert.Equal(characters + 1, inventory.GetAllCharacters().Count);
        Engine.Step();
        Assert.NotNull(Object.FindObjectOfType<UnlockPanel>());
    }

    [Fact]
    public void ClosingTheSelectionPanelFlagsItsItemsOldAndSavesTheInventory()
    {
        var container = Menu();
        var navigation = container.Resolve<PanelNavigationController>();
        var inventory = container.Resolve<Inventory>();
        var ui = container.Resolve<InventoryUI>();
        string sword = inventory.AddWeapon(null, container.Resolve<RenroRiaScriptableDatabase>().GetWeaponBase("red_sword"), 1, 1, true, false);
        Assert.True(inventory.GetWeapon(sword).ItemInformation.IsNew.Current);
        var shown = ui.GetAllWeapons();
        SelectionPanel panel = null;
        var blue = (SelectableCharacterWrapper)ui.GetWrappedItem(inventory.GetAllCharacters()[0].ItemInformation.InstanceID).Data;
        panel = container.Resolve<SelectionPanel.Factory>().Create(new SelectionPanelInfo(() => panel.SetActive(false), blue.GetWeaponLoadOut()[1], shown,
            new EmptySlotProfile() { LocalizedID = "slot_empty_weapon" }, null, null));
        panel.SetActive(true);
        Engine.RunFor(1f);
        Assert.Same(panel, navigation.CurrentPanel);
        Press(panel.BackButton.Button);
        Engine.RunFor(1f);

        Assert.NotSame(panel, navigation.CurrentPanel);
        Assert.All(shown, (w) => Assert.False(w.Data.IsNew));
        var saved = PlayerDataBoot.Start().Resolve<Inventory>().GetAllWeapons();
        Assert.Contains(saved, (w) => w.ItemInformation.InstanceID == sword);
        Assert.All(saved, (w) => Assert.False(w.ItemInformation.IsNew.Current));
    }
}
