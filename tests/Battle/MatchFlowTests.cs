using System.Collections.Generic;
using System.Reflection;
using DALRARA.SwitchBlade.Dialog;
using DALRARA.SwitchBlade.GameSystems.TileMatchingSystem;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Zenject;

// Quick play launched from the debug configuration scene, as the debug launch does, into SceneMatchGame as the host builds it.
public static class MatchBoot
{
    public static DiContainer QuickPlay(string saveFolder, out MutableEncounterInstance encounter)
    {
        Program.Setup(saveFolder);
        DebugLaunchConfig config = new DebugLaunchConfig { RequestedMoreOptions = true, SaveProfileOption = DebugSaveProfileOption.StartAfterTutorial };
        new ZenjectSceneLoader(new DiContainer()).LoadSceneAsync("SceneStart", LoadSceneMode.Single,
            container => container.Bind<DebugLaunchConfig>().FromInstance(config).WhenInjectedInto(typeof(MMMStartSceneInstaller)));
        Engine.RunUntil(() => Object.FindObjectOfType<DebugConfigurationMenu>() != null, 900);
        EngineTest.Press(Object.FindObjectOfType<DebugConfigurationMenu>().transform.Find("Quickplay"));
        encounter = (MutableEncounterInstance)ProgramBoot.Scene("SceneBootstrap").Resolve<PendingEncounterManager>().PendingEncounter;
        Engine.RunUntil(() => SceneManager.GetActiveScene().name == "SceneMatchGame", 900);
        return ProgramBoot.Scene("SceneMatchGame");
    }

    // The player taps through any dialog and swaps tiles each turn; the AI team is struck down once the battle starts.
    public static void WinUntil(DiContainer match, System.Func<bool> condition, int frames = 1200)
    {
        CombatSystem combat = match.Resolve<CombatSystem>();
        bool started = false;
        match.Resolve<CombatDirector>().OnBattleStart += () => started = true;
        Engine.RunUntil(() =>
        {
            DialogQueue dialog = Object.FindObjectOfType<DialogQueue>();
            if (dialog != null && dialog.IsVisible.Current && Time.frameCount % 30 == 0)
            {
                EngineTest.Press(dialog);
            }
            if (started && Time.frameCount % 20 == 0)
            {
                foreach (CombatCharacterInstance character in combat.RightTeamFacade.CombatTeam.GetAllCombatCharacters())
                {
                    character.DamageCharacter(character.MaxHealth);
                }
                GridBehaviour grid = (GridBehaviour)match.Resolve<IGridAction>().GridManipulation;
                grid.RequestMove(grid.GetCell(0, 0), grid.GetCell(1, 0));
            }
            return condition();
        }, frames);
    }

    public static BaseDispatcher Dispatcher(CombatDirector director, string name)
    {
        return (BaseDispatcher)typeof(CombatDirector).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(director);
    }
}

public class MatchFlowTests : EngineTest
{
    [Fact]
    public void QuickPlayRunsVersusPanelStartDialogCombatWinDialogAndResultsThenReturnsToTheMenu()
    {
        MutableEncounterInstance encounter;
        DiContainer match = MatchBoot.QuickPlay(DataPath, out encounter);
        encounter.DialogInformation = new EncounterDialogInformation("tutorial_alert_01", "tutorial_intro_02");
        CombatDirector director = match.Resolve<CombatDirector>();
        List<string> flow = new List<string>();
        director.OnBattleStart += () => flow.Add("start");
        director.OnBattleEnd += team => flow.Add("end " + team.TeamType);
        foreach (string name in new[] { "battleVictoryDispatcher", "battleLossDispatcher", "battleWithdrewDispatcher", "combatShowRewardFinishedDispatcher" })
        {
            MatchBoot.Dispatcher(director, name).OnDispatch += () => flow.Add(name);
        }

        VersusPanel versus = Object.FindObjectOfType<VersusPanel>();
        Assert.Equal(encounter.LeftTeam.Characters[0].CharacterRecipe.Representation.LocalizedName.ToUpper(), versus.TopCharacterName.text);
        Assert.Equal(encounter.RightTeam.Characters[0].CharacterRecipe.Representation.LocalizedName.ToUpper(), versus.BottomCharacterName.text);
        Press(versus.transform.Find("Skip").GetComponent<UnityEngine.UI.Button>());
        Assert.Equal(30f, versus.speedMultiplier);
        TextDisplayer line = Object.FindObjectOfType<DialogQueue>().GetComponentInChildren<TextDisplayer>();
        Engine.RunUntil(() => line.Text.text == "Watch out!", 600);
        Assert.True(versus == null && flow.Count == 0);
        Engine.Run(60);
        Assert.Empty(flow);

        BattleResultPanel result = null;
        MatchBoot.WinUntil(match, () => (result = Object.FindObjectOfType<BattleResultPanel>()) != null && result.IsFullyActive());
        Assert.Equal("Good luck!", line.Text.text);
        Assert.Equal(new[] { "start", "battleVictoryDispatcher", "end Player" }, flow);
        Assert.Equal(EncounterOutcome.win, encounter.CompletionPromise.Result.Outcome);
        Assert.Equal("VICTORY", result.ResultText.text);

        Press(result.Overlay);
        Engine.RunUntil(() => SceneManager.GetActiveScene().name == "SceneMenu", 900);
        Assert.Equal("combatShowRewardFinishedDispatcher", flow[flow.Count - 1]);
        Assert.Equal("SceneMenu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void WithdrawingFromThePausePanelFiresOnlyTheWithdrewDispatcherAndSkipsTheResults()
    {
        MutableEncounterInstance encounter;
        DiContainer match = MatchBoot.QuickPlay(DataPath, out encounter);
        CombatDirector director = match.Resolve<CombatDirector>();
        List<string> flow = new List<string>();
        foreach (string name in new[] { "battleVictoryDispatcher", "battleLossDispatcher", "battleWithdrewDispatcher", "combatShowRewardFinishedDispatcher" })
        {
            MatchBoot.Dispatcher(director, name).OnDispatch += () => flow.Add(name);
        }
        CollectedRewards rewards = null;
        match.Resolve<BattleEndManager>().OnBattleEndReward += (outcome, collected) => rewards = collected;

        match.Resolve<PausePanel>().ReturnToMenu();
        director.FinishCombat(EncounterOutcome.loss);

        Assert.Equal(new[] { "battleWithdrewDispatcher", "combatShowRewardFinishedDispatcher", "combatShowRewardFinishedDispatcher" }, flow);
        Assert.Equal(EncounterOutcome.withdrew, encounter.CompletionPromise.Result.Outcome);
        Assert.Empty(rewards.collectedCurrencyReward);
        Engine.RunUntil(() => SceneManager.GetActiveScene().name == "SceneMenu", 900);
        Assert.Null(Object.FindObjectOfType<BattleResultPanel>());
    }
}
