using System.Linq;
using UnityEngine;
using Xunit;
using Zenject;

public class PresentationPieceTests : EngineTest
{
    [Fact]
    public void TheResultPanelsXpBarsStartAtTheTeamsFormerLevelAndFillUpToTheXpWon()
    {
        MutableEncounterInstance encounter;
        DiContainer match = MatchBoot.QuickPlay(DataPath, out encounter);
        Inventory inventory = ProgramBoot.Scene("SceneBootstrap").Resolve<Inventory>();
        GameConstantsScriptable constants = match.Resolve<GameConstantsScriptable>();
        var team = match.Resolve<CombatSystem>().LeftTeamFacade.CombatTeam.GetAllCombatCharacters()
            .Select((c) => inventory.GetCharacter(c.InstanceID)).Where((c) => c != null).ToList();
        var before = team.Select((c) => new[] { c.Progress.Level.Current, c.Progress.XP.Current }).ToList();
        BattleResultPanel result = null;
        MatchBoot.WinUntil(match, () => (result = Object.FindObjectOfType<BattleResultPanel>()) != null && result.IsFullyActive());

        var bars = result.GetComponentsInChildren<ExpVisualizerComp>();
        Assert.Equal(team.Count, bars.Length);
        Assert.Contains(team, (c) => c.Progress.Level.Current != before[team.IndexOf(c)][0] || c.Progress.XP.Current != before[team.IndexOf(c)][1]);
        for (int i = 0; i < bars.Length; i++)
        {
            Assert.Equal(before[i][0].ToString(), bars[i].LevelNumber.text);
            Assert.Equal(before[i][1] / (float)constants.CharacterXpNeededToLevel(before[i][0]), bars[i].BaseXPAmount.fillAmount, 3);
        }

        Press(result.Overlay);
        Assert.True(Engine.RunUntil(() => Enumerable.Range(0, bars.Length).All((i) => bars[i].LevelNumber.text == team[i].Progress.Level.Current.ToString()
            && bars[i].BaseXPAmount.fillAmount == team[i].Progress.XP.Current / (float)constants.CharacterXpNeededToLevel(team[i].Progress.Level.Current)), 900));
        for (int i = 0; i < bars.Length; i++)
        {
            Assert.Equal(bars[i].BaseXPAmount.fillAmount, bars[i].AddedXPAmount.fillAmount);
            Assert.Equal(team[i].Progress.Level.Current != before[i][0], bars[i].LevelUpIcon.activeSelf);
        }
    }

    [Fact]
    public void PressingTheRoundSelectionsSwitchButtonHoldsItsAnimatorPressedUntilReleased()
    {
        var bootstrap = BattleScene.Bootstrap();
        SceneContext context = BattleScene.QuickPlay(bootstrap);
        var round = context.Container.Resolve<CombatPlayerRoundSelectionUI.Factory>().Create();
        round.StartSelection();
        Transform button = round.transform.Find("SwitchButton");

        button.GetComponent<ButtonListener>().OnPointerDown(null);
        Assert.True(button.GetComponent<Animator>().GetBool("Pressed"));
        button.GetComponent<ButtonListener>().OnPointerUp(null);
        Assert.False(button.GetComponent<Animator>().GetBool("Pressed"));
    }

    [Fact]
    public void TheBattleDialogIgnoresAdvancingForHalfASecondAfterEachPayloadShows()
    {
        var bootstrap = BattleScene.Bootstrap();
        BattleScene.QuickPlay(bootstrap);
        var dialog = Object.FindObjectOfType<DALRARA.SwitchBlade.Dialog.DialogQueue>();

        Engine.RunFor(0.3f);
        Press(dialog);
        Engine.Step();
        Assert.Equal(DALRARA.SwitchBlade.Dialog.DialogQueueState.Visible, dialog.CurrentState.Current);
        Engine.RunFor(0.3f);
        Press(dialog);
        Engine.Step();
        Assert.NotEqual(DALRARA.SwitchBlade.Dialog.DialogQueueState.Visible, dialog.CurrentState.Current);
    }
}
