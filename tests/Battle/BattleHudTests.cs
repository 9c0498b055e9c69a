using UnityEngine;
using Xunit;
using Zenject;

public class BattleHudTests : EngineTest
{
    [Fact]
    public void HudLensesShowBlackoutsHideTheHudAndHidePieces()
    {
        var pauseObject = new GameObject("PausePanel");
        pauseObject.SetActive(false);
        var container = new DiContainer();
        var pausePanel = pauseObject.AddComponent<PausePanel>();
        container.Bind<PausePanel>().FromMethod(c => pausePanel);
        var hudObject = new GameObject("BattleHUD");
        hudObject.SetActive(false);
        var hud = hudObject.AddComponent<BattleHUD>();
        Placeholders.Fill(hud);
        container.Inject(hud);
        hudObject.SetActive(true);
        Engine.Step();

        var blackOutTop = Field<GameObject>(hud, "blackOutTop");
        Assert.False(blackOutTop.activeSelf);
        var first = hud.RequestBlackOutTop();
        var second = hud.RequestBlackOutTop();
        first.Finish();
        Assert.True(blackOutTop.activeSelf);
        second.Finish();
        Assert.False(blackOutTop.activeSelf);

        var animator = Field<Animator>(hud, "PanelAnimator");
        var hide = hud.RequestHideHUD();
        Assert.True(hud.ShouldHide.Current);
        Assert.True(animator.GetBool("Hide"));
        hide.Finish();
        Assert.False(hud.ShouldHide.Current);
        Assert.False(animator.GetBool("Hide"));

        var changes = 0;
        hud.OnPiecesChange += () => changes++;
        var pieces = hud.RequestBattleHUDPieceLens(true, false, false, true);
        Assert.True(hud.GetMayhemBarHidden() && hud.GetSwitchButtonHidden());
        Assert.False(hud.GetTimerHidden() || hud.GetAbilitiesHidden());
        pieces.Finish();
        Assert.False(hud.GetMayhemBarHidden());
        Assert.Equal(2, changes);
    }
}
