/// <summary>
/// Tutorial step that counts a world-map zone as unlocked once the save of its first node exists
/// and is not Locked. The descriptor supplies the galaxy and zone, and the requirement turns them
/// into ids and registers three begs. When forced, it unlocks that first node and focuses the map
/// on it.
/// </summary>
public class TutorialRequirementUnlockWorldMapZoneDescriptor : BaseTutorialRequirementDescriptor
{
	public WorldMapGalaxyScriptable Galaxy;
	public WorldMapZoneScriptable Zone;
}

public class TutorialRequirementUnlockWorldMapZone : TutorialRequirement
{
	public TutorialRequirementUnlockWorldMapZone(TutorialRequirementUnlockWorldMapZoneDescriptor descriptor, GalaxyProgressManager progressManager, MMMGalaxyMapDatabase galaxyDB, MMMNavigablePanelDatabase panelDatabase, RenroRiaSceneDatabase sceneDatabase) : base(descriptor)
	{
		GalaxyId = descriptor.Galaxy.GalaxyId;
		ZoneId = descriptor.Zone.Id;
		this.progressManager = progressManager;
		this.galaxyDB = galaxyDB;
		AddBeg(new TutorialBegNavigateToMenuTab(panelDatabase.Play));
		AddBeg(new TutorialBegNavigateToScene(sceneDatabase.Map));
		AddBeg(new TutorialBegUnlockWorldMapZone(GalaxyId, ZoneId));
		SetAvailable();
	}

	public string GalaxyId { get; private set; }
	public string ZoneId { get; private set; }

	/// <summary>
	/// Also reports satisfied when the galaxy or zone definition is missing or the zone has no
	/// nodes, since there is nothing to unlock. It stays unsatisfied while no progress exists for a
	/// known galaxy.
	/// </summary>
	public override void UpdateSatisfaction()
	{
		if (!IsSatisfied.Current)
		{
			var galaxyScriptable = galaxyDB.GetGalaxyForId(GalaxyId);
			if (galaxyScriptable != null)
			{
				var galaxy = progressManager.GetExistingGalaxyProgress(GalaxyId);
				if (galaxy != null)
				{
					var zoneScriptable = galaxyScriptable.GetZoneForId(ZoneId);
					if (zoneScriptable != null && zoneScriptable.Nodes.Length > 0)
					{
						// Only the first node of the zone decides whether the zone counts as
						// unlocked.
						var node = zoneScriptable.Nodes[0];
						var nodeSave = galaxy.GetExistingNodeSave(ZoneId, node.Id);
						if (nodeSave != null && nodeSave.State != WorldMapNodeState.Locked)
						{
							SetSatisfied();
						}
					}
					else
					{
						// It's ok, if the zone doesn't exist then it won't matter.
						SetSatisfied();
					}
				}
			}
			else
			{
				// It's ok, if trhe galaxy doesn't exist, then there's nothing to unlock.
				SetSatisfied();
			}
		}
	}

	protected override void DoSatisfy()
	{
		var galaxyScriptable = galaxyDB.GetGalaxyForId(GalaxyId);
		if (galaxyScriptable != null)
		{
			var galaxy = progressManager.GetOrCreateGalaxyProgress(GalaxyId);
			if (galaxy != null)
			{
				var zoneScriptable = galaxyScriptable.GetZoneForId(ZoneId);
				if (zoneScriptable != null && zoneScriptable.Nodes.Length > 0)
				{
					var node = zoneScriptable.Nodes[0];
					var nodeSave = galaxy.CreateNodeSave(ZoneId, node.Id);
					if (nodeSave != null)
					{
						// Only a Locked save is moved to UnlockedUnvisited, and any other state is
						// kept as it is.
						if (nodeSave.State == WorldMapNodeState.Locked)
						{
							nodeSave.State = WorldMapNodeState.UnlockedUnvisited;
						}
					}

					// Focus is set even when the node was already unlocked.
					galaxy.SetNodeToFocusOn(zoneScriptable.Id, node.Id);
				}
			}
		}
	}

	private GalaxyProgressManager progressManager;
	private MMMGalaxyMapDatabase galaxyDB;
}
