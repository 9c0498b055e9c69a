using DALRARA.SwitchBlade.CameraTools;
using DALRARA.SwitchBlade.Util.Promise;
using DALRARA.SwitchBlade.WarpPipe;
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

        scroll.StartDrag();
        for (int i = 0; i < 10; i++)
        {
            scroll.TouchDrag(-0.2f);
            Engine.Step();
        }
        Assert.True(scroll.IsScrolling.Current);
        Assert.True(previous.IsVisible);
        Assert.True(camera.TargetInfo.CapturePosition.x < firstNodeX - 0.5f);

        scroll.EndDrag();
        Engine.RunFor(3f);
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

        Deferred<NodeDeselectionReason> first = views[0].TrySelecting();
        Assert.Same(views[0], selector.SelectedNode);
        Assert.True(views[0].GetComponentInChildren<FocusCameraHandle>(true).gameObject.activeSelf);
        NodeDeselectionReason reason = NodeDeselectionReason.DismissedByUI;
        first.Done(r => reason = r);

        views[1].TrySelecting();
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

        scroll.StartDrag();
        scroll.TouchDrag(-0.2f);
        Engine.Step();
        float nearFill = midArrow.color.g - midArrow.color.r;
        Assert.True(nearFill > 0f && nearFill < 1f);
        Assert.Equal(Color.white, previous.Find("Arrow3/Fill").GetComponent<Image>().color);
        for (int i = 0; i < 30 && entered == null; i++)
        {
            scroll.TouchDrag(-0.2f);
            Engine.Step();
            if (i == 2)
            {
                Assert.True(midArrow.color.g - midArrow.color.r > nearFill);
            }
        }
        scroll.EndDrag();
        Engine.RunUntil(() => entered != null, 300);

        Assert.Same(map.GetZone("zone01"), entered);
    }

    [Fact]
    public void SelectingANodeOpensThePanelWithItsEnemiesAndRewardsAndTheBattleButtonLoadsItsEncounter()
    {
        DiContainer boot = WorldMapScene.Boot();
        DiContainer scene = WorldMapScene.Enter(boot);
        var panel = scene.Resolve<ProgressionMapPanel>();
        MMMMapZone zone = scene.Resolve<MMMWorldMapInitializer>().GetZone("zone01");
        var node = (MMMMapNodeEncounter)zone.Nodes[0];
        var recipes = boot.Resolve<CombatCharacterInstanceRecipe.FactoryFromCombatTemplate>();
        MMMNodeViewEncounter view = scene.Resolve<ProgressionMapArea>().NodeLayout.GetComponentInChildren<MMMNodeViewEncounter>();

        view.TrySelecting();
        Engine.Step();
        int enemyLevel = recipes.Create(node.EncounterData.DifficultyLevel, node.EncounterData.EnemyInstances[0]).CharacterRecipe.Progress.Level.Current;
        Assert.Equal(enemyLevel.ToString(), panel.LevelText.text);
        ProgressionMapPanelRewardComp[] rewards = panel.transform.Find("Rewards").GetComponentsInChildren<ProgressionMapPanelRewardComp>();
        Assert.Equal(node.RewardInformation.fixedReward.CurrencyRewards.Count, rewards.Length);

        string battle = boot.Resolve<RenroRiaSceneDatabase>().Battle.Scene.RuntimePath;
        SceneRegistry.Register(battle, s => new GameObject("Battle").AddComponent<SceneContext>());
        panel.ToBattle();
        Engine.Run(5);
        var source = (WorldMapEncounterSource)boot.Resolve<PendingEncounterManager>().PendingEncounter.EncounterSource;
        Assert.Equal(("zone01", "zone01_node01"), (source.ZoneId, source.NodeId));
        Assert.Equal(battle, SceneManager.GetActiveScene().name);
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

        zoneMenu.Find("DropDown/Unlock").GetComponent<Button>().onClick.Invoke();
        Assert.All(zone.Nodes, (node) => Assert.NotEqual(WorldMapNodeState.Locked, node.State));
        zoneMenu.Find("DropDown/Lock").GetComponent<Button>().onClick.Invoke();
        Assert.All(zone.Nodes, (node) => Assert.Equal(WorldMapNodeState.Locked, node.State));

        zone.Nodes[0].BaseNode.Unlock();
        scene.Resolve<ProgressionMapArea>().NodeLayout.GetComponentInChildren<MMMNodeViewEncounter>().TrySelecting();
        int coins = inventory.GetCurrency(CurrencyType.BasicCurrency);
        nodeMenu.Find("Complete").GetComponent<Button>().onClick.Invoke();
        Assert.Equal(WorldMapNodeState.Complete, zone.Nodes[0].State);
        Assert.True(inventory.GetCurrency(CurrencyType.BasicCurrency) > coins);
        Assert.Null(scene.Resolve<ISelectedNodeProvider>().SelectedNode);

        zoneMenu.Find("DropDown/Complete").GetComponent<Button>().onClick.Invoke();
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
        var menu = MenuBoot.Menu(bootstrap);
        float team = bootstrap.Resolve<TeamDifficultyHelper>().CalculatePlayersApproximateCurrentLoadoutDifficulty();
        SceneRegistry.Register(bootstrap.Resolve<RenroRiaSceneDatabase>().Battle.Scene.RuntimePath, s => new GameObject("Battle").AddComponent<SceneContext>());

        QuickplayPanel panel = menu.Container.Resolve<QuickplayPanel.Factory>().Create(null);
        Engine.Step();
        var difficulties = new System.Collections.Generic.List<float>();
        var levels = new System.Collections.Generic.List<int>();
        foreach (string name in new[] { "Easy", "Medium", "Hard" })
        {
            Transform button = panel.transform.Find(name);
            levels.Add(int.Parse(button.Find("levelText").GetComponent<TMPro.TextMeshProUGUI>().text));
            button.Find("button").GetComponent<Button>().onClick.Invoke();
            difficulties.Add(bootstrap.Resolve<PendingEncounterManager>().PendingEncounter.RightTeam.Difficulty);
        }

        Assert.Equal(new[] { team - 5, team, team + 5 }, difficulties);
        Assert.True(levels[0] <= levels[1] && levels[1] <= levels[2] && levels[0] < levels[2]);
    }
}
