using System.Collections.Generic;
using DALRARA.SwitchBlade;
using UnityEngine;

public class MMMWorldMapInitializer : SwitchBladeInitializableBehaviour, IWorldMapStructureProvider
{
	[SwitchBladeInject]
	private LimaxMapZoneFactory zoneFactory;

	[SwitchBladeInject]
	private EncounterNodeFactory encounterNodeFactory;

	private List<MMMMapZone> zones = new List<MMMMapZone>();

	public string GalaxyId { get; private set; }

	public IList<MMMMapZone> Zones { get { return zones; } }

	public void InitializeGalaxy(WorldMapGalaxyScriptable galaxy)
	{
		Initialize();
		GalaxyId = galaxy.GalaxyId;
		zones.Clear();

		int nodeIndex = 0;
		foreach (WorldMapZoneScriptable zoneData in galaxy.Zones)
		{
			var nodes = new List<MMMMapNode>();
			for (int i = 0; i < zoneData.Nodes.Length; i++)
			{
				var encounterData = zoneData.Nodes[i] as WorldMapNodeEncounterScriptable;
				if (encounterData == null)
				{
					Snitch.LogWarning("Skipping node " + i + " of zone " + zoneData.Id + ": not an encounter node");
					continue;
				}

				var configuration = new WorldMapNode.WorldMapNodeConfiguration(zoneData.Id, encounterData.Id);
				var viewInfo = new MMMMapNodeViewInfo(zoneData.OffsetCurve, nodeIndex, i, zoneData.Nodes.Length);
				MMMMapNodeEncounter node = encounterNodeFactory.Create(configuration, zoneData, encounterData, viewInfo);
				node.transform.SetParent(transform, false);
				nodes.Add(node);
				nodeIndex++;
			}
			zones.Add(zoneFactory.Create(zoneData, nodes));
		}
	}

	public MMMMapZone GetZone(string zoneId)
	{
		return zones.Find(zone => string.Compare(zone.Id, zoneId, true) == 0);
	}

	public MMMMapNode GetNode(string zoneId, string nodeId)
	{
		MMMMapZone zone = GetZone(zoneId);
		return zone != null ? zone.GetNode(nodeId) : null;
	}

	public MMMMapZone GetPreviousZone(string zoneId)
	{
		int index = zones.IndexOf(GetZone(zoneId));
		return index > 0 ? zones[index - 1] : null;
	}

	public MMMMapZone GetNextZone(string zoneId)
	{
		int index = zones.IndexOf(GetZone(zoneId));
		return index >= 0 && index < zones.Count - 1 ? zones[index + 1] : null;
	}
}
