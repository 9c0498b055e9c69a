using DALRARA.SwitchBlade.CameraTools;
using DALRARA.SwitchBlade.Util.Promise;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zenject;

public class WorldMapPiecesTests : MenuTest
{
    private static void RunQueue(DiContainer scene)
    {
        var queue = scene.Resolve<MMMWorldMapActionQueue>();
        Engine.RunUntil(() => !queue.HasPending && !queue.IsExecuting, 600);
    }

    [Fact]
    public void UnlockedNodesSwapTheirIconAndUnlockingTheNextZoneUnlocksItsIndicatorThroughTheActionQueue()
    {
        DiContainer scene = WorldMapScene.Enter(WorldMapScene.Boot());
        MMMMapZone zone = scene.Resolve<MMMWorldMapInitializer>().GetZone("zone01");
        MMMNodeViewEncounter[] views = scene.Resolve<ProgressionMapArea>().NodeLayout.GetComponentsInChildren<MMMNodeViewEncounter>();
        System.Func<int, string> icon = (i) => views[i].transform.Find("Icon").GetComponent<Image>().sprite?.name;
        var next = scene.Resolve<ProgressionMapPanel>().ZoneIndicators.transform.Find("Next").GetComponent<MMMWorldMapAdvanceZoneIndicator>();

        Assert.True(next.IsLocked);

        zone.Nodes[1].BaseNode.Complete();
        Assert.NotEqual("NodeUnlocked", icon(2));
        RunQueue(scene);
        Assert.Equal("NodeUnlocked", icon(2));

        zone.Nodes[2].BaseNode.Complete();
        Assert.True(next.IsLocked);
        RunQueue(scene);
        Assert.False(next.IsLocked);
    }

    [Fact]
    public void SwipingTheMapScrollsItAndOrbitsThePlanetByItsBackgroundAndTappingEmptySpaceDeselectsTheNode()
    {
        DiContainer scene = WorldMapScene.Enter(WorldMapScene.Boot());
        var camera = (ICameraTargetInfoSource)scene.Resolve<IWorldMapCameraHandleProvider>().NodeCameraHandle;
        var scroll = scene.Resolve<MMMWorldMapScrollingController>();
        MMMNodeViewEncounter view = scene.Resolve<ProgressionMapArea>().NodeLayout.GetComponentInChildren<MMMNodeViewEncounter>();
        float startX = camera.TargetInfo.CapturePosition.x;

        for (int x = 400; x >= 200; x -= 25)
        {
            WorldMapScene.Touch(x);
        }
        Assert.True(scroll.IsScrolling.Current);
        Assert.True(camera.TargetInfo.CapturePosition.x > startX + 0.5f);
        Input.SetTouches();
        Assert.True(Engine.RunUntil(() => !scroll.IsScrolling.Current, 300));

        var planet = scene.Resolve<MMMWorldMapPlanetController>();
        planet.OrbitTo(0.5f);
        Assert.Equal(45f, scene.Resolve<IWorldMapCameraHandleProvider>().PlanetaryCameraHandle.TargetInfo.CaptureEulers.y, 2);

        NodeDeselectionReason reason = NodeDeselectionReason.SelectedNewNode;
        Press(view);
        scene.Resolve<ISelectedNodeProvider>().SelectedNodePromise.Done((r) => reason = r);
        Input.SetTouches(new Touch { fingerId = 1, position = new Vector2(300, 300) });
        Engine.Step();
        Input.SetTouches();
        Engine.Step();
        Assert.Equal(NodeDeselectionReason.TappedOnEmptySpace, reason);
        Assert.Null(scene.Resolve<ISelectedNodeProvider>().SelectedNode);
    }

    [Fact]
    public void SelectingANodeCyclesItsLotteryChancesShowingEachChanceAndItsPossibleRewards()
    {
        DiContainer scene = WorldMapScene.Enter(WorldMapScene.Boot());
        var node = (MMMMapNodeEncounter)scene.Resolve<MMMWorldMapInitializer>().GetZone("zone01").Nodes[0];
        var chances = scene.Resolve<RewardManager>().GetPossibleLotteryChancesAndRewards(node.RewardInformation.lotteryReward);
        Transform lottery = scene.Resolve<ProgressionMapPanel>().transform.Find("Lottery");
        TMPro.TextMeshProUGUI chance = lottery.Find("Chance").GetComponent<TMPro.TextMeshProUGUI>();

        Press(scene.Resolve<ProgressionMapArea>().NodeLayout.GetComponentInChildren<MMMNodeViewEncounter>());
        Engine.Step();
        Assert.Equal(Mathf.RoundToInt(chances[0].Chance * 100) + "%", chance.text);
        ProgressionMapLotteryAvatar[] avatars = lottery.GetComponentsInChildren<ProgressionMapLotteryAvatar>();
        Assert.Equal(chances[0].Rewards.Count, avatars.Length);
        Assert.True(Engine.RunUntil(() => avatars[avatars.Length - 1].GetComponentInChildren<FillableSlotAvatarSprite>() != null, 300));

        Assert.True(Engine.RunUntil(() => chance.text == Mathf.RoundToInt(chances[1].Chance * 100) + "%", 900));
        Assert.Equal(chances[1].Rewards.Count, lottery.GetComponentsInChildren<ProgressionMapLotteryAvatar>().Length);
    }
}
