using UnityEngine;
using Xunit;

public class TutorialRequirementTests : EngineTest
{
    [Fact]
    public void CompleteNodeRequirementIsMetByTheNodeAndSatisfyingCompletesTheWayThere()
    {
        var container = PlayerDataBoot.Start();
        var galaxy = container.Resolve<MMMGalaxyMapDatabase>().GetGalaxyForId("MainStory");
        var descriptor = ScriptableObject.CreateInstance<TutorialRequirementCompleteWorldMapNodeDescriptor>();
        descriptor.Galaxy = galaxy;
        descriptor.Zone = galaxy.Zones[0];
        descriptor.Node = galaxy.Zones[0].Nodes[1];

        var requirement = (TutorialRequirementCompleteWorldMapNode)container.Resolve<TutorialRequirementFactory>().Create(descriptor);
        Assert.Equal("zone01_node02", requirement.NodeId);
        Assert.NotNull(requirement.GetBeg<TutorialBegCompleteWorldMapEncounter>());
        requirement.UpdateSatisfaction();
        Assert.False(requirement.IsSatisfied.Current);

        requirement.ForceSatisfy();
        var progress = container.Resolve<GalaxyProgressManager>().GetOrCreateGalaxyProgress("MainStory");
        Assert.Equal(WorldMapNodeState.Complete, progress.GetExistingNodeSave("zone01", "zone01_node01").State);
        Assert.Equal(WorldMapNodeState.Complete, progress.GetExistingNodeSave("zone01", "zone01_node02").State);
        Assert.Null(progress.GetExistingNodeSave("zone01", "zone01_node03"));
        requirement.UpdateSatisfaction();
        Assert.True(requirement.IsSatisfied.Current);
    }

    [Fact]
    public void CrystalTeamAndZoneRequirementsFollowTheGameStateAndSatisfyingMakesItSo()
    {
        var container = PlayerDataBoot.Start();
        var factory = container.Resolve<TutorialRequirementFactory>();
        var inventory = container.Resolve<Inventory>();

        var crystal = ScriptableObject.CreateInstance<TutorialRequirementOpenCrystalDescriptor>();
        crystal.CrystalBase = Resources.Load<CrystalBaseScriptable>("ScriptableObjects/Inventory/Crystals/crystal_starter");
        UnmetUntilForced(factory.Create(crystal));
        Assert.Empty(inventory.GetAllCrystals());

        var team = ScriptableObject.CreateInstance<TutorialRequirementEquipNumCharactersDescriptor>();
        team.NumCharactersToEquip = 2;
        UnmetUntilForced(factory.Create(team));
        Assert.Equal(2, inventory.GetNumEquippedCharacters());

        var galaxy = container.Resolve<MMMGalaxyMapDatabase>().GetGalaxyForId("MainStory");
        var zone = ScriptableObject.CreateInstance<TutorialRequirementUnlockWorldMapZoneDescriptor>();
        zone.Galaxy = galaxy;
        zone.Zone = galaxy.Zones[1];
        UnmetUntilForced(factory.Create(zone));
    }

    private static void UnmetUntilForced(TutorialRequirement requirement)
    {
        requirement.UpdateSatisfaction();
        Assert.False(requirement.IsSatisfied.Current);
        requirement.ForceSatisfy();
        requirement.UpdateSatisfaction();
        Assert.True(requirement.IsSatisfied.Current);
    }
}
