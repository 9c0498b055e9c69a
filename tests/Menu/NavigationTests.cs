using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class NavigationTests : MenuTest
{
    [Fact]
    public void PanelsFollowTheDataTheTrayChangesPanelAndAPendingFocusOpensItsPanel()
    {
        var errors = new List<string>();
        Application.logMessageReceived += (m, st, t) => { if (t == LogType.Exception || t == LogType.Error) errors.Add(m + st); };
        var bootstrap = MenuBoot.Bootstrap();
        var panels = bootstrap.Resolve<List<NavigablePanelScriptable>>();
        Assert.Equal(new[] { "Home", "Play", "Team", "Shop", "Options" }, panels.Select((p) => p.name));
        bootstrap.Resolve<PendingMenuManager>().SetFocus(panels[2]);

        var menu = MenuBoot.Menu(bootstrap);
        var controller = menu.Container.Resolve<PanelNavigationController>();

        Assert.True(errors.Count == 0, string.Join("\n", errors));
        Assert.Same(controller.GetPanel(panels[2]), controller.CurrentPanel);
        var built = controller.GetComponentsInChildren<INavigablePanel>(true).Select((p) => ((Component)p).transform)
            .OrderBy((t) => t.GetSiblingIndex()).ToList();
        Assert.Equal(panels.Select((p) => ((Component)controller.GetPanel(p)).transform), built);

        foreach (var panel in new[] { panels[0], panels[1], panels[2], panels[0], panels[3], panels[4], panels[1], panels[0] })
        {
            Press(controller.NavOverlay.GetTrayButtonTransform(panel).GetComponent<NavigationTrayButton>().Button);
            Assert.Same(controller.GetPanel(panel), controller.CurrentPanel);
            Assert.True(controller.NonInteractive);
            Assert.True(Engine.RunUntil(() => !controller.NonInteractive, 300), panel.name);
        }
    }
}
