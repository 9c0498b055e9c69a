using System.Collections.Generic;
using System.Linq;
using DALRARA.SwitchBlade.Util.Lenses;
using UnityEngine;
using Xunit;
using Zenject;

public class MenuPiecesTests : MenuTest
{
    [Fact]
    public void TheFocusInfoButtonOpensTheCharactersInfoWhoseBreadcrumbCountsNewWeaponsAndWhoseDebugLevelsItUpAndClosingReturnsToTheSelection()
    {
        DiContainer menu = Menu();
        var inventory = menu.Resolve<Inventory>();
        var database = menu.Resolve<RenroRiaScriptableDatabase>();
        var ui = menu.Resolve<InventoryUI>();
        var navigation = menu.Resolve<PanelNavigationController>();
        var breadcrumbs = menu.Resolve<BreadcrumbManager>();
        string green = inventory.AddCharacter(null, database.GetCharacterBase("hero_green"), 1, 1);
        inventory.AddWeapon(null, database.GetWeaponBase("red_sword"), 1, 1, true, false);
        breadcrumbs.UpdateTotals();
        int newWeapons = breadcrumbs.NewWeapons.Current;
        var team = menu.Resolve<SelectionPanel.Factory>().Create(new SelectionPanelInfo(() => { }, ui.GetCharacterLoadOut().First((s) => s.Element == null),
            new List<ILens<ISelectableElement>>() { ui.GetWrappedItem(green) }, new EmptySlotProfile() { LocalizedID = "slot_empty_character" }, null, null));
        team.SetActive(true);
        Engine.RunFor(1f);

        team.GetComponentsInChildren<SelectionButton>().Single((b) => b.ReferenceElement.InstanceID == green).Button.onClick.Invoke();
        team.focusComp.FocusInfoButton.Button.onClick.Invoke();
        Engine.RunFor(1f);
        var info = Assert.IsType<InfoPanelCharacter>(navigation.CurrentPanel);
        Assert.Equal(green, info.CurrentInfoSelection.InstanceID);
        NotificationBadge badge = info.GetComponentInChildren<BreadcrumbComp>().NotificationBadge;
        Assert.True(newWeapons > 0);
        Assert.Equal(newWeapons.ToString(), badge.BadgeText.text);
        inventory.AddWeapon(null, database.GetWeaponBase("red_sword"), 1, 1, true, false);
        breadcrumbs.UpdateTotals();
        Assert.Equal((newWeapons + 1).ToString(), badge.BadgeText.text);

        int level = info.CurrentInfoSelection.Level;
        info.GetComponentInChildren<InfoPanelCharacterDebugFunctions>().transform.Find("LevelUp").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        Assert.Equal(level + 1, info.CurrentInfoSelection.Level);

        navigation.PopPanel();
        Engine.RunFor(1f);
        Assert.Same(team, navigation.CurrentPanel);
    }
}
