using UnityEngine;
using Xunit;
using Zenject;

public class WorldMapEncounterTests : MenuTest
{
    [Fact]
    public void WorldMapEncounterIsBuiltFromTheNodeAndItsResultGoesIntoTheGalaxyProgress()
    {
        DiContainer container = WorldMapScene.Boot();
        DiContainer scene = WorldMapScene.Enter(container);
        GalaxyProgress progress = scene.Resolve<GalaxyProgress>();
        MMMMapZone zone = scene.Resolve<MMMWorldMapInitializer>().GetZone("zone01");
        var node = (MMMMapNodeEncounter)zone.Nodes[2];
        WorldMapZoneScriptable zoneData = zone.ZoneData;
        WorldMapNodeEncounterScriptable nodeData = node.EncounterData;
        WorldMapNode baseNode = node.BaseNode;

        container.Resolve<WorldMapEncounterHandler>().SetupEncounter(node, zone, progress);
        IEncounterInstance encounter = container.Resolve<PendingEncounterManager>().PendingEncounter;

        var source = Assert.IsType<WorldMapEncounterSource>(encounter.EncounterSource);
        Assert.Equal(GameMode.WorldMapStory, source.GameMode);
        Assert.Equal(("MainStory", "zone01", "zone01_node03"), (source.GalaxyId, source.ZoneId, source.NodeId));
        Assert.Equal("map", source.SceneToAdvanceTo.LevelID);
        Assert.Equal(nodeData.EnemyInstances.Count, encounter.RightTeam.Characters.Count);
        Assert.Equal(nodeData.DifficultyLevel, encounter.RightTeam.Difficulty);
        Assert.False(encounter.HasBeatenBefore);
        RewardInformation firstRewards = container.Resolve<NodeRewardGenerator>().GenerateRewardInformation(zoneData, nodeData, true);
        Assert.Equal(firstRewards.fixedReward.XPReward, encounter.FixedRewards.XPReward);
        Assert.Equal(("zone01", "zone01_node03"), (progress.ZoneIdToFocusOn, progress.NodeIdToFocusOn));

        encounter.Resolve(new EncounterResult(EncounterOutcome.win));
        WorldMapEncounterResult result = progress.PopEncounterResult();
        Assert.Equal(EncounterOutcome.win, result.Outcome);
        Assert.Equal("zone01_node03", result.NodeId);

        baseNode.Complete();
        IEncounterInstance repeat = container.Resolve<EncounterFactoryWorldMap>().Create(zone, node, progress);
        Assert.True(repeat.HasBeatenBefore);
        Assert.Equal(container.Resolve<NodeRewardGenerator>().GenerateRewardInformation(zoneData, nodeData, false).fixedReward.XPReward, repeat.FixedRewards.XPReward);
    }
}
