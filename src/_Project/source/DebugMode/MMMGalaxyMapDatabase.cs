using DALRARA.SwitchBlade.AssetBundles;

using System.Collections.Generic;

using UnityEngine;
using DALRARA.SwitchBlade;

/// <summary>
/// Provides configuration for the Galaxy Map.
/// This currently loads data from scripted configuration.
/// </summary>
public class MMMGalaxyMapDatabase
{
	private Dictionary<string, WorldMapGalaxyScriptable> galaxyDict = new Dictionary<string, WorldMapGalaxyScriptable>();
	private List<WorldMapGalaxyScriptable> liveGalaxies = new List<WorldMapGalaxyScriptable>();

	private LiveOpsPayloadCollection payloadCollection;

	/// <summary>
	/// The payload collection may be absent, in which case null is passed on to the payload loader.
	/// </summary>
	public MMMGalaxyMapDatabase([SwitchBladeInjectOptional] LiveOpsPayloadCollection payloadCollection = null)
	{
		this.payloadCollection = payloadCollection;

		MainStoryGalaxy = Resources.Load<WorldMapGalaxyScriptable>("ScriptableObjects/WorldMap/Galaxies/galaxyMainStory");
		// A missing resource is not added and leaves the property null.
		if (MainStoryGalaxy != null)
		{
			galaxyDict.Add(MainStoryGalaxy.GalaxyId, MainStoryGalaxy);
		}

		DebugGalaxy = Resources.Load<WorldMapGalaxyScriptable>("ScriptableObjects/WorldMap/Galaxies/galaxyDebug");
		if (DebugGalaxy != null)
		{
			galaxyDict.Add(DebugGalaxy.GalaxyId, DebugGalaxy);
		}

		var galaxyPayloads = LiveOpsPayloadUtility.LoadFromResourcesAndBundles<WorldMapGalaxyScriptable>(null, payloadCollection);
		foreach (var galaxy in galaxyPayloads)
		{
			// Add throws on a duplicate GalaxyId, including one that clashes with the main story
			// or debug galaxy.
			galaxyDict.Add(galaxy.GalaxyId, galaxy);
			// Only payload galaxies count as live. The main story and debug galaxies appear in
			// AllGalaxies but not here.
			liveGalaxies.Add(galaxy);
		}
	}

	/// <summary>
	/// Returns every galaxy known to this database instance
	/// </summary>
	public IList<WorldMapGalaxyScriptable> AllGalaxies
	{
		get
		{
			// A new list is built on each call, so callers can change it without touching the
			// dictionary.
			var allGalaxies = new List<WorldMapGalaxyScriptable>();
			allGalaxies.AddRange(galaxyDict.Values);

			return allGalaxies;
		}
	}

	/// <summary>
	/// Returns galaxies that are currently live according to the world map payload
	/// </summary>
	public IList<WorldMapGalaxyScriptable> LiveGalaxies
	{
		get
		{
			// Returns the backing list itself, not a copy.
			return liveGalaxies;
		}
	}

	/// <summary>
	/// Gets the prime galaxy on which the main story resides
	/// </summary>
	public WorldMapGalaxyScriptable MainStoryGalaxy { get; private set; }

	/// <summary>
	/// Gets the galaxy in which debugging and testing content resides
	/// </summary>
	public WorldMapGalaxyScriptable DebugGalaxy { get; private set; }

	/// <summary>
	/// Returns the galaxy object for the given id
	/// </summary>
	/// <returns>The galaxy for identifier.</returns>
	/// <param name="galaxyId">Galaxy identifier.</param>
	public WorldMapGalaxyScriptable GetGalaxyForId(string galaxyId)
	{
		WorldMapGalaxyScriptable galaxy = null;
		// An unknown id yields null, while a null id makes TryGetValue throw.
		galaxyDict.TryGetValue(galaxyId, out galaxy);

		return galaxy;
	}
}
