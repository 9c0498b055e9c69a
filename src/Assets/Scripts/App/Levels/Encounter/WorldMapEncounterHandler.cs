using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util.Promise;
using UnityEngine;

/// <summary>
/// Helper object that handles the logic for pushing an encounter and linking it to the galaxy progress structure.
/// </summary>
public class WorldMapEncounterHandler
{
	private PendingEncounterManager encounterManager;
	private EncounterFactoryWorldMap encounterFactory;

	private WorldMapEncounterHandler(
		PendingEncounterManager encounterManager,
		EncounterFactoryWorldMap encounterFactory)
	{
		this.encounterManager = encounterManager;
		this.encounterFactory = encounterFactory;
	}

	/// <summary>
	/// Creates a new pending encounter after the requested encounter node on the requested map zone.
	/// Links the eventual result of the encounter to the specified galaxy progress structure.
	/// </summary>
	public void SetupEncounter(MMMMapNodeEncounter node, MMMMapZone zone, GalaxyProgress galaxyProgress)
	{
		// Create a new encounter and give it to the encounter manager
		IEncounterInstance newEncounterInstance = encounterFactory.Create(zone, node, galaxyProgress);
		// The encounter is handed to the manager before the galaxy focus and result link are set
		// up.
		encounterManager.SetPendingEncounter(newEncounterInstance);

		// Tell the galaxy to focus on the node we just visited
		string nodeId = node.Id;
		string zoneId = zone.Id;
		// The same zone and node id pair is later used to tag the encounter result.
		galaxyProgress.SetNodeToFocusOn(zoneId, nodeId);

		// Whenever an encounter returns an encounter result, push it onto the visit history.
		ReportWorldMapEncounterResult(newEncounterInstance.CompletionPromise, galaxyProgress, zoneId, nodeId);
	}

	/// <summary>
	/// The ids are captured when the encounter is set up, so the result is tagged with the node
	/// visited then, even if the focus changes before the promise resolves.
	/// </summary>
	private void ReportWorldMapEncounterResult(IPromise<EncounterResult> encounterPromise, GalaxyProgress galaxyProgress, string zoneID, string nodeID)
	{
		encounterPromise.Done(delegate(EncounterResult result)
		{
			Snitch.Log("Pushing encounter result: " + result.Outcome.ToString());
			galaxyProgress.PushEncounterResult(new WorldMapEncounterResult(zoneID, nodeID, result.Outcome));
		});
	}
}
