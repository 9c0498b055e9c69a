/*
 * Represents one zone and its nodes on top of an optional zone save. A zone without a save reads
 * as Locked.
 */
using System.Collections.Generic;

/// <summary>
/// This class represents an individual logical zone on the world map.
/// </summary>
public class WorldMapZone
{
	private WorldMapZoneSave save;
	private IList<WorldMapNode> childNodes;
	private IZonePersistence zonePersistence;

	public WorldMapZone(string zoneId, IZonePersistence zonePersistence, IList<WorldMapNode> childNodes)
	{
		Id = zoneId;
		this.zonePersistence = zonePersistence;
		this.childNodes = childNodes;
		this.save = zonePersistence.GetExistingZoneSave(zoneId);
	}

	public string Id { get; private set; }
	public WorldMapZoneState State { get {
			return (save == null) ? WorldMapZoneState.Locked : save.State;
		} }
	public IList<WorldMapNode> Nodes { get { return childNodes; } }
		
	/// <summary>
	/// Creates the save as Unlocked once, then unlocks the first listed node. A repeat call only
	/// calls that node's Unlock again, which does nothing once the node has left Locked.
	/// </summary>
	public void Unlock()
	{
		if (save == null)
		{
			CreateSaveData();
		}
        if (Nodes.Count > 0)
        {
            Nodes[0].Unlock();
        }
    }

	/// <summary>
	/// Searches the nodes in order by id and returns the first match, or null if none matches.
	/// </summary>
	public WorldMapNode GetNode(string nodeId)
	{
		foreach (WorldMapNode node in Nodes)
		{
			if (node.Id == nodeId)
			{
				return node;
			}
		}

		return null;
	}

	private void CreateSaveData()
	{
		if (save == null)
		{
			save = zonePersistence.CreateZoneSave(Id);
			save.State = WorldMapZoneState.Unlocked;
		}
	}
		
}
