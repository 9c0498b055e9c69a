using System.Linq;
using DALRARA.SwitchBlade.CameraTools;
using DALRARA.SwitchBlade.Dialog;
using DALRARA.SwitchBlade.GameSystems.TileMatchingSystem;
using DALRARA.SwitchBlade.Util.Promise;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Zenject;

public class WorldMapSceneTests : MenuTest
{
    [Fact]
    public void CompletingANodeUnlocksTheNextAndTheLastNodeOfAZoneUnlocksTheNextZone()
    {
        DiContainer scene = WorldMapScene.Enter(WorldMapScene.Boot());
        var map = scene.Resolve<MMMWorldMapInitializer>();
        Assert.Equal("MainStory", map.GalaxyId);
        MMMMapZone zone = map.GetZone("zone01");
        Assert.Equal(WorldMapNodeState.Complete, zone.Nodes[0].State);
        Assert.Equal(WorldMapNodeState.UnlockedUnvisited, zone.Nodes[1].State);
        Assert.Equal(WorldMapNodeState.Locked, zone.Nodes[2].State);
        bool nextZoneUnlocked = false;
        scene.Resolve<NextZoneUnlockedSignal>().Listen(() => nextZoneUnlocked = true);

        zone.Nodes[1].BaseNode.Complete();
        Assert.Equal(WorldMapNodeState.UnlockedUnvisited, zone.Nodes[2].State);
        Assert.False(nextZoneUnlocked);
        zone.Nodes[2].BaseNode.Complete();
        Assert.True(nextZoneUnlocked);

        GalaxyProgress saved = PlayerDataBoot.Start().Resolve<GalaxyProgressManager>().GetExistingGalaxyProgress("MainStory");
        Assert.Equal("zone01_node03", saved.NodeIdToFocusOn);
        Assert.Equal(WorldMapNodeState.Complete, saved.GetExistingNodeSave("zone01", "zone01_node03").State);
    }

    [Fact]
    public void DraggingPastTheEndShowsTheEdgeIndicatorAndPullsBackOnRelease()
    {
        DiContainer scene = WorldMapScene.Enter(WorldMapScene.Boot());
        var scroll = scene.Resolve<MMMWorldMapScrollingController>();
        Transform indicators = scene.Resolve<ProgressionMapPanel>().ZoneIndicators.transform;
        var previous = indicators.Find("Previous").GetComponent<MMMWorldMapAdvanceZoneIndicator>();
        var camera = (ICameraTargetInfoSource)scene.Resolve<IWorldMapCameraHandleProvider>().NodeCameraHandle;
        float firstNodeX = scene.Resolve<ProgressionMapArea>().GetFirstNodeWorldX();

        for (int x = 400; x <= 475; x += 25)
        {
            WorldMapScene.Touch(x);
        }
        Assert.True(scroll.IsScrolling.Current);
        Assert.True(previous.IsVisible);
        Assert.True(camera.TargetInfo.CapturePosition.x < firstNodeX - 0.5f);

        Input.SetTouches();
        Engine.RunFor(5f);
        Assert.Equal(firstNodeX, camera.TargetInfo.CapturePosition.x, 2);
        Assert.False(scroll.IsScrolling.Current);
    }

    [Fact]
    public void SelectingANodeFocusesItsCameraAndSelectingAnotherResolvesTheFirst()
    {
        DiContainer scene = WorldMapScene.Enter(WorldMapScene.Boot());
        MMMMapZone zone = scene.Resolve<MMMWorldMapInitializer>().GetZone("zone01");
        zone.Nodes[0].BaseNode.Complete();
        MMMNodeViewEncounter[] views = scene.Resolve<ProgressionMapArea>().NodeLayout.GetComponentsInChildren<MMMNodeViewEncounter>();
        var selector = scene.Resolve<ISelectedNodeProvider>();

        Press(views[0]);
        Deferred<NodeDeselectionReason> first = selector.SelectedNodePromise;
        Assert.Same(views[0], selector.SelectedNode);
        Assert.True(views[0].GetComponentInChildren<FocusCameraHandle>(true).gameObject.activeSelf);
        NodeDeselectionReason reason = NodeDeselectionReason.DismissedByUI;
        first.Done(r => reason = r);

        Press(views[1]);
        Assert.Equal(NodeDeselectionReason.SelectedNewNode, reason);
        Assert.False(views[0].GetComponentInChildren<FocusCameraHandle>(true).gameObject.activeSelf);
        Assert.Same(views[1], selector.SelectedNode);
    }

    private static GalaxyProgress Saved()
    {
        return PlayerDataBoot.Start().Resolve<GalaxyProgressManager>().GetExistingGalaxyProgress("MainStory");
    }

    [Fact]
    public void PendingWinsAreAppliedAsQueuedZoneChangeAndNodeCompleteActionsAndTheSaveWaitsForTheQueue()
    {
        DiContainer boot = WorldMapScene.Boot();
        boot.Resolve<GalaxyProgressManager>().GetOrCreateGalaxyProgress("MainStory").PushEncounterResult(new WorldMapEncounterResult("zone01", "zone01_node02", EncounterOutcome.win));
        DiContainer scene = WorldMapScene.Load(boot);
        var queue = scene.Resolve<MMMWorldMapActionQueue>();
        MMMMapZone zone = scene.Resolve<MMMWorldMapInitializer>().GetZone("zone01");

        Assert.True(queue.HasPending || queue.IsExecuting);
        Assert.NotEqual(WorldMapNodeState.Complete, zone.Nodes[1].State);
        Engine.RunUntil(() => zone.Nodes[1].State == WorldMapNodeState.Complete, 300);
        Assert.True(queue.HasPending || queue.IsExecuting);
        Assert.Null(Saved().GetExistingNodeSave("zone01", "zone01_node02"));

        Engine.RunFor(2f);
        Assert.False(queue.HasPending || queue.IsExecuting);
        Assert.Equal(WorldMapNodeState.UnlockedUnvisited, zone.Nodes[2].State);
        Assert.Equal(WorldMapNodeState.Complete, Saved().GetExistingNodeSave("zone01", "zone01_node02").State);
        Assert.Null(Saved().PopEncounterResult());
    }

    [Fact]
    public void EnteringTheNextZoneUnlocksItsFirstNodeAndDraggingPastTheEdgeFillsTheIndicatorAndMovesBack()
    {
        DiContainer boot = WorldMapScene.Boot();
        GalaxyProgress progress = boot.Resolve<GalaxyProgressManager>().GetOrCreateGalaxyProgress("MainStory");
        foreach (string nodeId in new[] { "zone01_node01", "zone01_node02", "zone01_node03" })
        {
            progress.CreateNodeSave("zone01", nodeId).State = WorldMapNodeState.Complete;
        }
        progress.SetNodeToFocusOn("zone02", null);
        DiContainer scene = WorldMapScene.Enter(boot);
        var map = scene.Resolve<MMMWorldMapInitializer>();
        var scroll = scene.Resolve<MMMWorldMapScrollingController>();
        Transform previous = scene.Resolve<ProgressionMapPanel>().ZoneIndicators.transform.Find("Previous");
        Image midArrow = previous.Find("Arrow2/Fill").GetComponent<Image>();
        MMMMapZone entered = null;
        scroll.OnTransitionIntoZoneFinished += (zone) => entered = zone;

        Assert.Equal(WorldMapNodeState.UnlockedUnvisited, map.GetZone("zone02").Nodes[0].State);
        Assert.Equal(WorldMapNodeState.Locked, map.GetZone("zone02").Nodes[1].State);
        Assert.Equal(WorldMapNodeState.UnlockedUnvisited, Saved().GetExistingNodeSave("zone02", "zone02_node01").State);

        WorldMapScene.Touch(400);
        WorldMapScene.Touch(425);
        float nearFill = midArrow.color.g - midArrow.color.r;
        Assert.True(nearFill > 0f && nearFill < 1f);
        Assert.Equal(Color.white, previous.Find("Arrow3/Fill").GetComponent<Image>().color);
        for (int i = 0; i < 30 && entered == null; i++)
        {
            WorldMapScene.Touch(430 + 5 * i);
            if (i == 0)
            {
                Assert.True(midArrow.color.g - midArrow.color.r > nearFill);
            }
        }
        Input.SetTouches();
        Engine.RunUntil(() => entered != null, 300);

        Assert.Same(map.GetZone("zone01"), entered);
    }

    [Fact]
    public void TheTutorialsMapPhasePointsAtTheFirstNodeWhoseBattleRunsFromTheStartDialogThroughTheResultBackToTheMapWithTheNodeComplete()
    {
        PanelNavigationController navigation = ProgramBoot.Start();
        ProgramBoot.OpenTheStarterCrystal((NavigableHomePanel)navigation.CurrentPanel);
        ProgramBoot.EquipTheTeam(navigation);
        Engine.Reset(DataPath);
        Program.Setup(DataPath);
        SceneManager.LoadScene("SceneStart");
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "SceneWorldMap", 900));
        DiContainer boot = ProgramBoot.Scene("SceneBootstrap");
        DiContainer scene = ProgramBoot.Scene("SceneWorldMap");
        Engine.RunFor(2f);
        Assert.Equal("battle_first_node", Object.FindObjectOfType<TutorialTracker>().ActivePhase.Current.PhaseName);
        var panel = scene.Resolve<ProgressionMapPanel>();
        var node = (MMMMapNodeEncounter)scene.Resolve<MMMWorldMapInitializer>().GetZone("zone01").Nodes[0];
        MMMNodeViewEncounter[] views = scene.Resolve<ProgressionMapArea>().NodeLayout.GetComponentsInChildren<MMMNodeViewEncounter>();
        var inventory = boot.Resolve<Inventory>();

        Assert.Equal(1f, views[0].pointyFinger.color.a);
        Press(views[1]);
        Assert.Null(scene.Resolve<ISelectedNodeProvider>().SelectedNode);
        Vector3 spot = new Vector3(321f, 45f, 0f);
        panel.battleButton.transform.position = spot;
        Press(views[0]);
        Engine.Step();
        Assert.Same(views[0], scene.Resolve<ISelectedNodeProvider>().SelectedNode);
        Assert.Equal("CITY GATES", panel.NameText.text);
        Assert.True(Engine.RunUntil(() => Object.FindObjectsOfType<PointyFinger>().Any(f => f.Hand.position == spot), 60));
        Assert.NotNull(panel.CharacterAvatar.GetComponentInChildren<FillableSlotAvatarSpine>().SpineImage);
        Assert.Equal(new[] { "x5", "x5", "x1" }, panel.transform.Find("Rewards").GetComponentsInChildren<TMPro.TextMeshProUGUI>().Select(t => t.text));
        int coins = inventory.GetCurrency(CurrencyType.BasicCurrency);

        Press(panel.battleButton);
        Engine.RunUntil(() => SceneManager.GetActiveScene().name == "SceneMatchGame", 900);
        DiContainer match = ProgramBoot.Scene("SceneMatchGame");
        var source = (WorldMapEncounterSource)match.Resolve<IEncounterInstance>().EncounterSource;
        Assert.Equal(("zone01", "zone01_node01"), (source.ZoneId, source.NodeId));
        var grid = (GridBehaviour)match.Resolve<IGridAction>().GridManipulation;
        MMMTilePattern board = node.EncounterData.EncounterScriptingScriptable.StartingGrid;
        Assert.All(grid.Grid.GameBoard.Cast<Cell>(), (cell) => Assert.Equal(board[cell.Coords.x, cell.Coords.y].TileID.ID, cell.CellTile.TileID.ID));

        DialogQueue dialog = Object.FindObjectOfType<DialogQueue>();
        TMPro.TMP_Text line = dialog.GetComponentInChildren<TextDisplayer>().Text;
        Assert.True(Engine.RunUntil(() => line.text == "Welcome, <b>Champion</b>!", 600));
        Assert.Equal("Blue Hero", dialog.GetComponent<DialogNameDisplayer>().Text.text);
        GameObject focus = Field<Component>(match.Resolve<CombatCameraFocusSystem>(), "characterFocusOverrideHandle").gameObject;
        Assert.True(focus.activeSelf);
        Transform camera = Object.FindObjectOfType<DALRARA.SwitchBlade.CameraTools.CameraSimulation>().transform;
        Engine.Run(30);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(Field<RectTransform>(match.Resolve<CombatCameraFocusSystem>(), "leftTeamFocusRect").position.x, camera.position.x, 1);
        Press(dialog);
        Assert.True(Engine.RunUntil(() => line.text == "Match tiles to attack.", 120));
        Assert.Equal("Red Hero", dialog.GetComponent<DialogNameDisplayer>().Text.text);
        Assert.True(focus.activeSelf);
        Assert.True(Engine.RunUntil(() => line.text == "Good luck!", 120));
        Engine.Run(30);
        Press(dialog);
        Assert.True(Engine.RunUntil(() => !dialog.IsVisible.Current, 120));

        BattleResultPanel result = null;
        MatchBoot.WinUntil(match, () => (result = Object.FindObjectOfType<BattleResultPanel>()) != null && result.IsFullyActive());
        Assert.Equal("Watch out!", line.text);
        Press(result.Overlay);
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "SceneWorldMap", 900));
        scene = ProgramBoot.Scene("SceneWorldMap");
        MMMMapZone zone = scene.Resolve<MMMWorldMapInitializer>().GetZone("zone01");
        Assert.True(Engine.RunUntil(() => zone.Nodes[1].State == WorldMapNodeState.UnlockedUnvisited, 600));
        Assert.Equal(WorldMapNodeState.Complete, zone.Nodes[0].State);
        Assert.True(inventory.GetCurrency(CurrencyType.BasicCurrency) > coins);
        Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<TutorialTracker>().IsComplete.Current, 300));
    }

    [Fact]
    public void TheBackButtonReturnsToTheMenuOnThePlayPanel()
    {
        DiContainer boot = WorldMapScene.Boot();
        WorldMapScene.Enter(boot);

        Press(Object.FindObjectOfType<BackButton>().Button);
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "SceneMenu", 900));
        PanelNavigationController navigation = ProgramBoot.Scene("SceneMenu").Resolve<PanelNavigationController>();
        Assert.True(Engine.RunUntil(() => navigation.CurrentPanel is NavigablePlayPanel, 300));
    }

    [Fact]
    public void DebugMenusUnlockLockAndCompleteTheZoneAndCompleteOneNodeWithItsRewards()
    {
        DiContainer boot = WorldMapScene.Boot();
        DiContainer scene = WorldMapScene.Enter(boot);
        var panel = scene.Resolve<ProgressionMapPanel>();
        Transform zoneMenu = panel.transform.Find("DebugZone").GetChild(0);
        Transform nodeMenu = panel.transform.Find("DebugNode").GetChild(0);
        MMMMapZone zone = scene.Resolve<MMMWorldMapInitializer>().GetZone("zone01");
        var inventory = boot.Resolve<Inventory>();

        Press(zoneMenu.Find("Toggle"));
        Press(zoneMenu.Find("DropDown/Lock"));
        Assert.All(zone.Nodes, (node) => Assert.Equal(WorldMapNodeState.Locked, node.State));
        Press(zoneMenu.Find("DropDown/Unlock"));
        Assert.All(zone.Nodes, (node) => Assert.Equal(WorldMapNodeState.UnlockedUnvisited, node.State));

        Press(scene.Resolve<ProgressionMapArea>().NodeLayout.GetComponentInChildren<MMMNodeViewEncounter>());
        int coins = inventory.GetCurrency(CurrencyType.BasicCurrency);
        Press(nodeMenu.Find("Complete"));
        Assert.Equal(WorldMapNodeState.Complete, zone.Nodes[0].State);
        Assert.True(inventory.GetCurrency(CurrencyType.BasicCurrency) > coins);
        Assert.Null(scene.Resolve<ISelectedNodeProvider>().SelectedNode);

        Press(zoneMenu.Find("DropDown/Complete"));
        Assert.All(zone.Nodes, (node) => Assert.Equal(WorldMapNodeState.Complete, node.State));
        Assert.Equal(WorldMapNodeState.Complete, Saved().GetExistingNodeSave("zone01", "zone01_node03").State);
    }
}

public class QuickplayPanelTests : MenuTest
{
    [Fact]
    public void QuickPlayBuildsEasyMediumAndHardOpponentsFromTheTeamsDifficulty()
    {
        DiContainer bootstrap = MenuBoot.Bootstrap();
        float team = bootstrap.Resolve<TeamDifficultyHelper>().CalculatePlayersApproximateCurrentLoadoutDifficulty();

        Press(WorldMapScene.PlayPanel(bootstrap).QuickPlayButton.Button);
        Engine.Step();
        QuickplayPanel panel = Object.FindObjectOfType<QuickplayPanel>();
        var difficulties = new System.Collections.Generic.List<float>();
        var levels = new System.Collections.Generic.List<int>();
        foreach (string name in new[] { "Easy", "Medium", "Hard" })
        {
            Transform button = panel.transform.Find(name);
            levels.Add(int.Parse(button.Find("levelText").GetComponent<TMPro.TextMeshProUGUI>().text));
            Press(button.Find("button"));
            difficulties.Add(bootstrap.Resolve<PendingEncounterManager>().PendingEncounter.RightTeam.Difficulty);
        }

        Assert.Equal(new[] { team - 5, team, team + 5 }, difficulties);
        Assert.True(levels[0] <= levels[1] && levels[1] <= levels[2] && levels[0] < levels[2]);
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "SceneMatchGame", 900));
        Assert.Equal(team + 5, ProgramBoot.Scene("SceneMatchGame").Resolve<IEncounterInstance>().RightTeam.Difficulty);
    }
}
