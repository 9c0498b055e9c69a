using DALRARA.SwitchBlade.CameraTools;
using DALRARA.SwitchBlade.Util.Promise;
using UnityEngine;
using Xunit;
using Zenject;

public class WorldMapSceneTests : EngineTest
{
    private static DiContainer EnterMap()
    {
        DiContainer scene = WorldMapScene.Load(WorldMapScene.Boot());
        Engine.RunFor(2f);
        return scene;
    }

    [Fact]
    public void CompletingANodeUnlocksTheNextAndTheLastNodeOfAZoneUnlocksTheNextZone()
    {
        DiContainer scene = EnterMap();
        var map = scene.Resolve<MMMWorldMapInitializer>();
        Assert.Equal("MainStory", map.GalaxyId);
        MMMMapZone zone = map.GetZone("zone01");
        Assert.Equal(WorldMapNodeState.UnlockedUnvisited, zone.Nodes[0].State);
        Assert.Equal(WorldMapNodeState.Locked, zone.Nodes[1].State);
        bool nextZoneUnlocked = false;
        scene.Resolve<NextZoneUnlockedSignal>().Listen(() => nextZoneUnlocked = true);

        zone.Nodes[0].BaseNode.Complete();
        Assert.Equal(WorldMapNodeState.UnlockedUnvisited, zone.Nodes[1].State);
        Assert.False(nextZoneUnlocked);
        zone.Nodes[1].BaseNode.Complete();
        zone.Nodes[2].BaseNode.Complete();
        Assert.True(nextZoneUnlocked);

        GalaxyProgress saved = WorldMapScene.Boot().Resolve<GalaxyProgressManager>().GetExistingGalaxyProgress("MainStory");
        Assert.Equal("zone01_node03", saved.NodeIdToFocusOn);
        Assert.Equal(WorldMapNodeState.Complete, saved.GetExistingNodeSave("zone01", "zone01_node03").State);
    }

    [Fact]
    public void DraggingPastTheEndShowsTheEdgeIndicatorAndPullsBackOnRelease()
    {
        DiContainer scene = EnterMap();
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
        DiContainer scene = EnterMap();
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
}
