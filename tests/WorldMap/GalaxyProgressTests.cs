using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Zenject;

public class GalaxyProgressTests : EngineTest
{
    private static GalaxyProgressManager StartProgress()
    {
        return PlayerDataBoot.Start().Resolve<GalaxyProgressManager>();
    }

    private static WorldMapZone BuildZone(GalaxyProgress progress, string zoneId, params string[] nodeIds)
    {
        var nodes = new List<WorldMapNode>();
        foreach (string nodeId in nodeIds)
        {
            DiContainer nodeContainer = new DiContainer();
            nodeContainer.Bind<WorldMapNode.WorldMapNodeConfiguration>().FromInstance(new WorldMapNode.WorldMapNodeConfiguration(zoneId, nodeId));
            nodeContainer.Bind<INodePersistence>().FromInstance(progress);
            nodes.Add(nodeContainer.InstantiateComponentOnNewGameObject<WorldMapNode>(nodeId));
        }
        return new WorldMapZone(zoneId, progress, nodes);
    }

    [Fact]
    public void ProgressIsSavedAndReadBackAfterARestart()
    {
        GalaxyProgress progress = StartProgress().GetOrCreateGalaxyProgress("MainStory");
        WorldMapZone zone = BuildZone(progress, "zone01", "n1", "n2", "n3");
        var completed = new List<string>();
        zone.Nodes[0].OnBaseNodeCompleted += (node) => completed.Add(node.Id);

        Assert.Equal(WorldMapZoneState.Locked, zone.State);
        zone.Unlock();
        Assert.Equal(WorldMapNodeState.UnlockedUnvisited, zone.Nodes[0].State);
        Assert.True(zone.Nodes[1].IsLocked);
        zone.Nodes[0].Visit();
        zone.Nodes[0].Complete();
        zone.Nodes[0].Complete();
        zone.Nodes[1].Unlock();
        progress.SetNodeToFocusOn("zone01", "n2");
        progress.PushEncounterResult(new WorldMapEncounterResult("zone01", "n2", EncounterOutcome.win));

        Assert.Equal(new[] { "n1" }, completed);

        GalaxyProgress restarted = StartProgress().GetExistingGalaxyProgress("MainStory");
        WorldMapZone restartedZone = BuildZone(restarted, "zone01", "n1", "n2", "n3");

        Assert.Equal(WorldMapZoneState.Unlocked, restartedZone.State);
        Assert.Equal(WorldMapNodeState.Complete, restartedZone.Nodes[0].State);
        Assert.Equal(WorldMapNodeState.UnlockedUnvisited, restartedZone.Nodes[1].State);
        Assert.True(restartedZone.Nodes[2].IsLocked);
        Assert.Equal("zone01", restarted.ZoneIdToFocusOn);
        Assert.Equal("n2", restarted.NodeIdToFocusOn);
        WorldMapEncounterResult result = restarted.PopEncounterResult();
        Assert.Equal(EncounterOutcome.win, result.Outcome);
        Assert.Equal("n2", result.NodeId);
        Assert.Null(restarted.PopEncounterResult());
    }
}

public class GalaxyDatabaseTests : EngineTest
{
    [Fact]
    public void PendingGalaxyFallsBackToTheMainStoryFromItsData()
    {
        DiContainer container = new DiContainer();
        container.Bind<MMMGalaxyMapDatabase>().AsSingle();
        container.Bind<PendingGalaxyManager>().AsSingle();
        var database = container.Resolve<MMMGalaxyMapDatabase>();
        var pending = container.Resolve<PendingGalaxyManager>();

        Assert.False(pending.HasPendingGalaxy);
        Assert.Equal("MainStory", pending.PendingGalaxy.GalaxyId);
        Assert.Equal(new[] { "zone01", "zone02" }, System.Array.ConvertAll(pending.PendingGalaxy.Zones, (zone) => zone.Id));
        Assert.Equal(3, pending.PendingGalaxy.GetZoneForId("ZONE01").Nodes.Length);
        Assert.Equal("zone01_node02", pending.PendingGalaxy.Zones[0].Nodes[1].Id);
        Assert.NotNull(pending.PendingGalaxy.Zones[0].ZoneFixedReward);

        pending.PendingGalaxy = database.GetGalaxyForId("Debug");
        Assert.Same(database.DebugGalaxy, pending.PendingGalaxy);
        Assert.Equal(2, database.AllGalaxies.Count);
        Assert.Null(database.GetGalaxyForId("Missing"));
    }
}
