/*
 * Tutorial step that is met once a given world-map node's save is in the Complete state. The
 * constructor copies the galaxy, zone and node ids from the descriptor and registers three begs.
 * UpdateSatisfaction polls the galaxy progress for that node. DoSatisfy force-completes the target
 * node and every node listed before it in the galaxy definition, granting encounter rewards along
 * the way.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialRequirementCompleteWorldMapNode : TutorialRequirement
{
	public TutorialRequirementCompleteWorldMapNode(TutorialRequirementCompleteWorldMapNodeDescriptor descriptor, GalaxyProgressManager progressManager, RenroRiaSceneDatabase sceneDatabase, MMMNavigablePanelDatabase panelDatabase, MMMGalaxyMapDatabase galaxyDB, NodeRewardGenerator nodeRewardGenerator, RewardManager rewardManager, Inventory inventory) : base(descriptor)
	{
		GalaxyId = descriptor.Galaxy.GalaxyId;
		ZoneId = descriptor.Zone.Id;
		NodeId = descriptor.Node.Id;
		this.progressManager = progressManager;
		this.galaxyDB = galaxyDB;
        this.nodeRewardGenerator = nodeRewardGenerator;
        this.rewardManager = rewardManager;
        this.inventory = inventory;
		// The begs are added in this order, and SetAvailable is called only after all three exist.
		AddBeg(new TutorialBegNavigateToMenuTab(panelDatabase.Play));
		AddBeg(new TutorialBegNavigateToScene(sceneDatabase.Map));
		AddBeg(new TutorialBegCompleteWorldMapEncounter(GalaxyId, ZoneId, NodeId));
		SetAvailable();
	}

	public string GalaxyId { get; private set; }
	public string ZoneId { get; private set; }
	public string NodeId { get; private set; }

	/// <summary>
	/// The check runs only while unsatisfied, so satisfaction is never cleared here. A missing
	/// galaxy or node save leaves the requirement unsatisfied.
	/// </summary>
	public override void UpdateSatisfaction()
	{
		if (!IsSatisfied.Current)
		{
			var galaxy = progressManager.GetOrCreateGalaxyProgress(GalaxyId);
			if (galaxy != null)
			{
				var node = galaxy.GetExistingNodeSave(ZoneId, NodeId);
				if (node != null && node.State == WorldMapNodeState.Complete)
				{
					SetSatisfied();
				}
			}
		}
	}

	protected override void DoSatisfy()
	{
		var galaxyScriptable = galaxyDB.GetGalaxyForId(GalaxyId);
		var galaxy = progressManager.GetOrCreateGalaxyProgress(GalaxyId);
		if (galaxy != null && galaxyScriptable != null)
		{
			// Collects zone/node pairs in definition order, up to and including the target. With
			// zone A holding a1 and a2 and the target at B/b1, the list ends as A/a1, A/a2, B/b1.
			var zones = new List<ZoneAndNode>();
			ZoneAndNode targetZoneAndNode = null;
			foreach (var zone in galaxyScriptable.Zones)
			{
				foreach (var node in zone.Nodes)
				{
					var zoneAndNode = new ZoneAndNode(zone, node);
					zones.Add(zoneAndNode);

					// Ids match case-insensitively. The inner break stops the node walk, and the
					// check below then stops the zone walk.
					if (string.Compare(zone.Id, ZoneId, true) == 0 && string.Compare(node.Id, NodeId, true) == 0)
					{
						targetZoneAndNode = zoneAndNode;
						break;
					}
				}

				if (targetZoneAndNode != null)
				{
					break;
				}
			}

			if (targetZoneAndNode != null && zones.Count > 0)
			{
				// Every listed node that is not yet Complete gets a save, created if absent. It is
				// then marked Complete and passed to SetNodeToFocusOn in walk order. Nodes that
				// are already complete are skipped.
				foreach (var zoneAndNode in zones)
				{
					var zone = zoneAndNode.Zone;
					var node = zoneAndNode.Node;
					var save = galaxy.GetExistingNodeSave(zone.Id, node.Id);
					if (save == null)
					{
						save = galaxy.CreateNodeSave(zone.Id, node.Id);
					}

					if (save.State != WorldMapNodeState.Complete)
					{
						if (node is WorldMapNodeEncounterScriptable)
						{
							var encounterNode = node as WorldMapNodeEncounterScriptable;
                            // Encounter nodes also pay out their generated rewards, which are
                            // collected with the ids of every non-empty loadout slot.
                            var rewardInformation = nodeRewardGenerator.GenerateRewardInformation(zone, encounterNode, true);
                            var pendingRewards = rewardManager.GetRewards(rewardInformation.fixedReward, rewardInformation.lotteryReward, null);
                            var loadout = inventory.GetCharacterLoadOut();
                            var loadoutIDs = new List<string>();
                            foreach (var slot in loadout)
                            {
                                if (!string.IsNullOrEmpty(slot.SlottedItem))
                                {
                                    loadoutIDs.Add(slot.SlottedItem);
                                }
                            }

                            rewardManager.CollectRewards(null, 40, loadoutIDs.ToArray());
						}

						save.State = WorldMapNodeState.Complete;

						galaxy.SetNodeToFocusOn(zone.Id, node.Id);
					}
				}
			}
			else
			{
				// Reached when no zone/node pair matches the ids, in which case no save is
				// changed.
				Snitch.LogError("Could not find the target node to complete! (" + GalaxyId + ": " + ZoneId + " - " + NodeId + ")");
			}
		}
		else
		{
			Snitch.LogError("Could not find galaxy: " + GalaxyId);
		}
	}

	/// <summary>
	/// Pairs a zone with one of its nodes so the completion pass knows which zone each node save
	/// belongs to.
	/// </summary>
	private class ZoneAndNode
	{
		public ZoneAndNode(WorldMapZoneScriptable zone, BaseWorldMapNodeScriptable node)
		{
			Zone = zone;
			Node = node;
		}

		public WorldMapZoneScriptable Zone { get; private set; }
		public BaseWorldMapNodeScriptable Node { get; private set; }
	}

	private GalaxyProgressManager progressManager;
	private MMMGalaxyMapDatabase galaxyDB;
    private NodeRewardGenerator nodeRewardGenerator;
    private RewardManager rewardManager;
    private Inventory inventory;
}
