using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class NavTrayTests : MenuTest
{
    [Fact]
    public void TrayButtonsFollowThePanelsFocusLocksAndBreadcrumbs()
    {
        var bootstrap = MenuBoot.Bootstrap();
        var menu = MenuBoot.Menu(bootstrap);
        var controller = menu.Container.Resolve<PanelNavigationController>();
        var panels = bootstrap.Resolve<List<NavigablePanelScriptable>>();
        var overlay = controller.NavOverlay;
        var buttons = panels.Select((p) => overlay.GetTrayButtonTransform(p).GetComponent<NavigationTrayButton>()).ToList();
        Assert.Equal(5, buttons.Distinct().Count());

        Assert.False(buttons[0].Button.interactable);
        Assert.True(buttons[2].Button.interactable);
        var team = overlay.RequestButton(2, panels[2]);
        Assert.False(buttons[2].Button.interactable);
        Assert.True(buttons[0].Button.interactable);
        team.Finish();
        Assert.False(buttons[0].Button.interactable);

        overlay.ConfigureLocks(panels[0]);
        Assert.True(buttons.Skip(1).All((b) => !b.Button.interactable && b.Animator.GetBool("Locked")));
        overlay.ConfigureLocks(null);
        Assert.True(buttons[3].Button.interactable);

        var inventory = bootstrap.Resolve<Inventory>();
        var breadcrumbs = menu.Container.Resolve<BreadcrumbManager>();
        int items = inventory.GetNewCharacterCount() + inventory.GetNewWeaponCount();
        var database = bootstrap.Resolve<RenroRiaScriptableDatabase>();
        inventory.AddWeapon(null, database.GetWeaponBase("red_sword"), 1, 1, true, false);
        breadcrumbs.UpdateTotals();
        Assert.Equal((items + 1).ToString(), buttons[2].NotificationBadge.BadgeText.text);
        Assert.True(buttons[2].NotificationBadge.Animator.GetBool("Active"));
        Assert.False(buttons[1].NotificationBadge.Animator.GetBool("Active"));

        Assert.True(overlay.CanvasGroup.interactable);
        var hidden = overlay.RequestTray(5, false, false);
        Assert.False(overlay.CanvasGroup.interactable);
        hidden.Finish();
        Assert.True(overlay.CanvasGroup.interactable);
    }
}
