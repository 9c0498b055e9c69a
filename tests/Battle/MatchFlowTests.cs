using System.Collections.Generic;
using System.Linq;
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

    // The player taps through any dialog and, once the battle starts, drags tiles into matches on the board.
    public static void WinUntil(DiContainer match, System.Func<bool> condition, int frames = 6000)
    {
        bool started = false;
        match.Resolve<CombatDirector>().OnBattleStart += () => started = true;
        Engine.RunUntil(() =>
        {
            DialogQueue dialog = Object.FindObjectOfType<DialogQueue>();
            if (dialog != null && dialog.IsVisible.Current && Time.frameCount % 30 == 0)
            {
                EngineTest.Press(dialog);
            }
            if (started)
            {
                Drag(match, Time.frameCount % 10);
            }
            return condition();
        }, frames);
        Input.SetTouches();
    }

    private static Vector2? to;

    // A finger put on a tile at step 0 of every ten frames, moved onto its neighbour and lifted: a swap that makes a match, else one
    // that the board takes back while the turn's timer runs out.
    public static void Drag(DiContainer match, int step)
    {
        MMMGridManager board = (MMMGridManager)match.Resolve<IGridAction>();
        if (step == 0)
        {
            GridBehaviour grid = (GridBehaviour)board.GridManipulation;
            ITileMatchComparison comparison = match.Resolve<ITileMatchComparison>();
            for (int x = 0; x < grid.Grid.Width; x++)
            {
                for (int y = 0; y < grid.Grid.Height; y++)
                {
                    foreach (Cell other in new[] { grid.GetCell(x + 1, y), grid.GetCell(x, y + 1) })
                    {
                        if (other != null && (Matches(grid, comparison, grid.GetCell(x, y), other) || Matches(grid, comparison, other, grid.GetCell(x, y))))
                        {
                            to = board.GetCellScreenLocation(other.CellCoordinate);
                            Input.SetTouches(new Touch { position = board.GetCellScreenLocation(grid.GetCell(x, y).CellCoordinate), phase = TouchPhase.Began });
                            return;
                        }
                    }
                }
            }
            to = board.GetCellScreenLocation(grid.GetCell(1, 0).CellCoordinate);
            Input.SetTouches(new Touch { position = board.GetCellScreenLocation(grid.GetCell(0, 0).CellCoordinate), phase = TouchPhase.Began });
            return;
        }
        Input.SetTouches(to.HasValue && step <= 2 ? new[] { new Touch { position = to.Value, phase = step == 1 ? TouchPhase.Moved : TouchPhase.Ended } } : new Touch[0]);
        if (step == 2)
        {
            to = null;
        }
    }

    // A finger put on the tile at from, moved onto to and lifted, a frame each.
    public static void Swipe(DiContainer match, int fromX, int fromY, int toX, int toY)
    {
        MMMGridManager board = (MMMGridManager)match.Resolve<IGridAction>();
        Vector2 from = board.GetCellScreenLocation(new GridCoordinate(fromX, fromY)), to = board.GetCellScreenLocation(new GridCoordinate(toX, toY));
        foreach (Touch touch in new[] { new Touch { position = from, phase = TouchPhase.Began }, new Touch { position = to, phase = TouchPhase.Moved }, new Touch { position = to, phase = TouchPhase.Ended } })
        {
            Input.SetTouches(touch);
            Engine.Step();
        }
        Input.SetTouches();
    }

    // Whether the tile of cell moved onto target lies in a row or column of three there.
    private static bool Matches(GridBehaviour grid, ITileMatchComparison comparison, Cell cell, Cell target)
    {
        return cell.HasTile() && target.HasTile()
            && (Run(grid, comparison, cell, target, 1, 0) + Run(grid, comparison, cell, target, -1, 0) >= 2 || Run(grid, comparison, cell, target, 0, 1) + Run(grid, comparison, cell, target, 0, -1) >= 2);
    }

    // How many tiles like cell's follow target in one direction, cell's own place left out.
    private static int Run(GridBehaviour grid, ITileMatchComparison comparison, Cell cell, Cell target, int dx, int dy)
    {
        int run = 0;
        Cell next = grid.GetCell(target.CellCoordinate.x + dx, target.CellCoordinate.y + dy);
        while (next != null && next != cell && next.HasTile() && comparison.Matches(next.CellTile, cell.CellTile))
        {
            run++;
            next = grid.GetCell(next.CellCoordinate.x + dx, next.CellCoordinate.y + dy);
        }
        return run;
    }

    public static BaseDispatcher Dispatcher(CombatDirector director, string name)
    {
        return (BaseDispatcher)typeof(CombatDirector).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(director);
    }
}

public class MatchFlowTests : EngineTest
{
    [Fact]
    public void QuickPlayRunsVersusPanelStartDialogCombatWonByDraggedMatchesWinDialogAndResultsThenReturnsToTheMenuWithTheRewardSaved()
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

        int coins = ProgramBoot.Scene("SceneBootstrap").Resolve<Inventory>().GetCurrency(CurrencyType.BasicCurrency);
        CollectedRewards rewards = null;
        match.Resolve<BattleEndManager>().OnBattleEndReward += (outcome, collected) => rewards = collected;

        VersusPanel versus = Object.FindObjectOfType<VersusPanel>();
        Assert.Equal("BLUE HERO", versus.TopCharacterName.text);
        Assert.Equal(encounter.RightTeam.Characters[0].CharacterRecipe.Representation.LocalizedName.ToUpper(), versus.BottomCharacterName.text);
        Press(versus);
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
        int won = rewards.collectedCurrencyReward.Single(c => c.Type == CurrencyType.BasicCurrency).Amount;
        Assert.True(won > 0);
        Assert.Equal(coins + won, PlayerDataBoot.Start().Resolve<Inventory>().GetCurrency(CurrencyType.BasicCurrency));
    }

    [Fact]
    public void PressingTheVersusPanelSkipsItPauseHoldsUntilResumedAndWithdrawingFiresOnlyTheWithdrewDispatcherAndSkipsTheResults()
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

        VersusPanel versus = Object.FindObjectOfType<VersusPanel>();
        Engine.Run(5);
        Press(versus);
        Assert.True(Engine.RunUntil(() => versus == null, 60));

        Transform hud = match.Resolve<BattleHUD>().transform, pause = match.Resolve<PausePanel>().transform;
        Press(hud.Find("Pause"));
        Press(pause.Find("Resume"));
        Engine.Step();
        Assert.Equal(0f, Time.timeScale);
        Engine.Run(10);
        Press(pause.Find("Resume"));
        Engine.Step();
        Assert.Equal(1f, Time.timeScale);
        Assert.False(UnityEngine.EventSystems.StandaloneInputModule.Press(pause.Find("Menu").gameObject));
        Assert.Empty(flow);

        Press(hud.Find("Pause"));
        Press(pause.Find("Menu"));

        Assert.Equal(new[] { "battleWithdrewDispatcher", "combatShowRewardFinishedDispatcher" }, flow);
        Assert.Equal(EncounterOutcome.withdrew, encounter.CompletionPromise.Result.Outcome);
        Assert.Empty(rewards.collectedCurrencyReward);
        Engine.RunUntil(() => SceneManager.GetActiveScene().name == "SceneMenu", 900);
        Assert.Null(Object.FindObjectOfType<BattleResultPanel>());
    }
}
