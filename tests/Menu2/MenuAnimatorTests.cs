using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Zenject;

public class MenuAnimatorTests : EngineTest
{
    [Fact]
    public void RaisingTheTrayTellsItsButtonsTheTrayIsUp()
    {
        DiContainer menu = ProgramBoot.ToMenu(DataPath);
        NavOverlay overlay = menu.Resolve<PanelNavigationController>().NavOverlay;
        var panels = menu.Resolve<List<NavigablePanelScriptable>>();
        Engine.RunFor(1f);

        Assert.True(overlay.NavOverlayAnimator.GetCurrentAnimatorStateInfo(0).IsName("NavOverlayTrayActive"));
        var isTrayUp = typeof(NavigationTrayButton).GetField("isTrayUp", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        Assert.All(panels, p => Assert.True((bool)isTrayUp.GetValue(overlay.GetTrayButtonTransform(p).GetComponent<NavigationTrayButton>())));
    }
}
