using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Zenject;

public class MenuPiecesTests : MenuTest
{
    [Fact]
    public void TheFocusInfoButtonOpensTheCharactersInfoWhoseBreadcrumbCountsNewWeaponsAndWhoseDebugLevelsItUpAndClosingReturnsToTheSelection()
    {
        var missing = new List<string>();
        Application.logMessageReceived += (m, st, t) => { if (m.StartsWith("No localized string")) missing.Add(m); };
        DiContainer menu = Menu();
        var inventory = menu.Resolve<Inventory>();
        var database = menu.Resolve<RenroRiaScriptableDatabase>();
        var navigation = menu.Resolve<PanelNavigationController>();
        var breadcrumbs = menu.Resolve<BreadcrumbManager>();
        string green = inventory.AddCharacter(null, database.GetCharacterBase("hero_green"), 1, 1);
        inventory.AddWeapon(null, database.GetWeaponBase("red_sword"), 1, 1, true, false);
        breadcrumbs.UpdateTotals();
        int newWeapons = breadcrumbs.NewWeapons.Current;
        var team = TeamSelection(menu);

        Press(team.GetComponentsInChildren<SelectionButton>().Single((b) => b.ReferenceElement.InstanceID == green).Button);
        Press(team.focusComp.FocusInfoButton.Button);
        Engine.RunFor(1f);
        var info = Assert.IsType<InfoPanelCharacter>(navigation.CurrentPanel);
        Assert.Equal(green, info.CurrentInfoSelection.InstanceID);
        var canvases = new Component[] { Object.FindObjectOfType<NavigableTeamPanel>(), team, info }.Select((p) => p.GetComponent<Canvas>()).ToList();
        Assert.Equal(new[] { 0, 1, 2 }, canvases.Select((c) => c.sortingOrder));
        Assert.True(canvases[0].planeDistance > canvases[1].planeDistance && canvases[1].planeDistance > canvases[2].planeDistance);
        NotificationBadge badge = info.GetComponentInChildren<BreadcrumbComp>().NotificationBadge;
        Assert.True(newWeapons > 0);
        Assert.Equal(newWeapons.ToString(), badge.BadgeText.text);
        inventory.AddWeapon(null, database.GetWeaponBase("red_sword"), 1, 1, true, false);
        breadcrumbs.UpdateTotals();
        Assert.Equal((newWeapons + 1).ToString(), badge.BadgeText.text);

        int level = info.CurrentInfoSelection.Level;
        Press(info.GetComponentInChildren<InfoPanelCharacterDebugFunctions>().transform.Find("LevelUp").GetComponent<UnityEngine.UI.Button>());
        Assert.Equal(level + 1, info.CurrentInfoSelection.Level);

        Press(info.backButton.Button);
        Engine.RunFor(1f);
        Assert.Same(team, navigation.CurrentPanel);
        Assert.Empty(missing);
    }
}
