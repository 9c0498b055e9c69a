/*
 * Tracks one map node's progress state in a save record reached through the injected node
 * persistence. Setup looks the save up once. The first state change that needs a save creates it,
 * and until then the node reads as Locked. Each state changer writes the new state and raises its
 * event only when the state actually changes.
 */
using DALRARA.SwitchBlade;
using UnityEngine;
using Zenject;

/// <summary>
/// This class represents a hypothetical entity in the game world with unique saved state.
/// </summary>
public class WorldMapNode : SwitchBladeInitializableBehaviour
{
	#region SwitchBlade injected fields
	[SwitchBladeInject] private WorldMapNodeConfiguration configuration;
	[SwitchBladeInject] private INodePersistence nodePersistence;
	#endregion
	
	public delegate void BaseNodeLockedDelegate(WorldMapNode node);
	public event BaseNodeLockedDelegate OnBaseNodeLocked;

	public delegate void BaseNodeUnlockedDelegate(WorldMapNode node);
	public event BaseNodeUnlockedDelegate OnBaseNodeUnlocked;

	public delegate void BaseNodeVisitedDelegate(WorldMapNode node);
	public event BaseNodeVisitedDelegate OnBaseNodeVisited;

	public delegate void BaseNodeCompletedDelegate(WorldMapNode node);
	public event BaseNodeCompletedDelegate OnBaseNodeCompleted;

	#region Properties
	public string Id { get { return configuration.NodeId; } }
	public string ParentZoneId { get { return configuration.ZoneId; } }
	public WorldMapNodeState State { get { return (Save == null) ? WorldMapNodeState.Locked : Save.State; } }
	public bool IsLocked { get { return Save == null || Save.State == WorldMapNodeState.Locked; } }
	public WorldMapNodeSave Save { get; private set; }
	#endregion

	#region Injections
	/// <summary>
	/// Reads configuration and nodePersistence, so both must be set before this runs; the result is
	/// null when no save exists yet.
	/// </summary>
	[Inject]
	public void Setup()
	{
		Save = nodePersistence.GetExistingNodeSave(ParentZoneId, Id);
	}
	#endregion

	#region State Changers
	/// <summary>
	/// A node without a save already reads as Locked, so locking it creates no save and raises no
	/// event.
	/// </summary>
	public void Lock()
	{
		if (State != WorldMapNodeState.Locked)
		{
			TryCreateSaveData();
			Save.State = WorldMapNodeState.Locked;

			if (OnBaseNodeLocked != null)
			{
				OnBaseNodeLocked(this);
			}
		}		
	}
		
	public void Unlock()
	{
		if (State == WorldMapNodeState.Locked)
		{
			TryCreateSaveData();
			Save.State = WorldMapNodeState.UnlockedUnvisited;

			if(OnBaseNodeUnlocked != null)
			{
				OnBaseNodeUnlocked(this);
			}
		}
	}
		
	/// <summary>
	/// Visiting a locked node is allowed and skips the unlocked-unvisited step, while a complete
	/// node stays complete.
	/// </summary>
	public void Visit()
	{
		if (State == WorldMapNodeState.Locked || State == WorldMapNodeState.UnlockedUnvisited)
		{
			TryCreateSaveData();
			Save.State = WorldMapNodeState.UnlockedVisited;

			if(OnBaseNodeVisited != null)
			{
				OnBaseNodeVisited(this);
			}
		}
	}
		
	/// <summary>
	/// Any earlier state, including Locked, can go straight to Complete.
	/// </summary>
	public void Complete()
	{
		if (State != WorldMapNodeState.Complete)
		{
			TryCreateSaveData();
			Save.State = WorldMapNodeState.Complete;
			if(OnBaseNodeCompleted != null)
			{
				OnBaseNodeCompleted(this);
			}
		}
	}
	#endregion
	
	/// <summary>
	/// The caller overwrites the UnlockedUnvisited written here right afterwards, so only the
	/// caller's state is kept.
	/// </summary>
	private void TryCreateSaveData()
	{
		if(Save == null)
		{
			Save = nodePersistence.CreateNodeSave(ParentZoneId, Id);
			Save.State = WorldMapNodeState.UnlockedUnvisited;
		}
	}
	
	public class WorldMapNodeConfiguration
	{
		public WorldMapNodeConfiguration(string zoneId, string nodeId)
		{
			ZoneId = zoneId;
			NodeId = nodeId;
		}
		
		public string ZoneId { get; private set; }
		public string NodeId { get; private set; }
	}
}
