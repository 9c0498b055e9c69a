/*
 * Debug menu buttons that choose how the game starts. One shared deferred guards them, so only the
 * first launch choice takes effect. Launch rejects the injected scene-override deferred if it is
 * still pending, which leaves the first scene unchanged; when no override deferred was injected,
 * it loads SceneMenu instead. The other launch paths set up state first, either marking every
 * debug galaxy node complete and saving, or creating a one-opponent quickplay encounter. They then
 * resolve the override with the map or battle scene path. UnlockAllWeapons is not guarded and
 * grants rewards directly.
 */
using System;

using DALRARA.SwitchBlade.AssetBundles;
using DALRARA.SwitchBlade.Util.Lenses;
using DALRARA.SwitchBlade.Util.Promise;

using System.Linq;

using UnityEngine;
using UnityEngine.SceneManagement;
using DALRARA.SwitchBlade.Util.Lenses;
using DALRARA.SwitchBlade.Util.Promise;

using JetBrains.Annotations;

using UnityEngine;

using Zenject;
using SwitchBlade.Online;
using DALRARA.SwitchBlade;

/// <summary>
/// Debug Configuration menu provides buttons to launch into a given quickplay configuration.
/// This debug configuration may be destructive of save data as it can be used to set state.
/// </summary>
public class DebugConfigurationMenu : MonoBehaviour
{
	[SwitchBladeInject]
	private AsyncLoadManager sceneLoader;

	[SwitchBladeInject(Id = "firstGameSceneOverride")]
	private Deferred<string> firstGameSceneOverrideDeferred;

	[SwitchBladeInject]
	private RenroRiaScriptableDatabase scriptableDatabase;

	[SwitchBladeInject]
	private EncounterFactoryQuickPlay qpFactory;

	[SwitchBladeInject]
	private TeamDifficultyHelper difficultyHelper;

	[SwitchBladeInject]
	private RewardManager rewardManager;

	[SwitchBladeInject]
	private PendingEncounterManager pendingEncounterManager;

	[SwitchBladeInject]
	private RenroRiaSceneDatabase sceneDB;

	[SwitchBladeInject]
	private PendingGalaxyManager pendingGalaxyManager;

	[SwitchBladeInject]
	private MMMGalaxyMapDatabase galaxyDB;

	[SwitchBladeInject]
	private GalaxyProgressManager galaxyProgressManager;

	[SwitchBladeInject]
	private MMMSaveManager saveManager;

	/// <summary>
	/// Resolved by whichever launch button is pressed first; later presses find it no longer
	/// pending and do nothing.
	/// </summary>
	private Deferred launchDeferred = new Deferred();

	public void Launch()
	{
		if (launchDeferred.IsPending())
		{
			launchDeferred.Resolve();

			if (firstGameSceneOverrideDeferred != null)
			{
				if (firstGameSceneOverrideDeferred.IsPending())
				{
					firstGameSceneOverrideDeferred.Reject(new Exception("Debug config menu does not wish to override the starting game scene."));
				}
			}
			else
			{
				sceneLoader.TryLoadSceneAsync("SceneMenu");
			}
		}
	}

	public void UnlockAndLaunchIntoDebugMap()
	{
		if(launchDeferred.IsPending())
		{
			launchDeferred.Resolve();

			// The token is taken before the node edits and finished after SaveProgress, so it
			// brackets the whole batch of changes.
			var savePendingToken = saveManager.RequestDeferredSave();

			var debugGalaxyProgress = galaxyProgressManager.GetOrCreateGalaxyProgress(galaxyDB.DebugGalaxy.GalaxyId);

			foreach (var zone in galaxyDB.DebugGalaxy.Zones)
			{
				var zoneSave = debugGalaxyProgress.CreateZoneSave(zone.Id);

				foreach (var node in zone.Nodes)
				{
					var nodeSave = zoneSave.CreateNodeSave(node.Id);
					nodeSave.State = WorldMapNodeState.Complete;

					// Runs for every node, so focus ends on the last node of the last zone.
					debugGalaxyProgress.SetNodeToFocusOn(zone.Id, node.Id);
				}
			}

			debugGalaxyProgress.SaveProgress();

			savePendingToken.Finish();

			pendingGalaxyManager.PendingGalaxy = galaxyDB.DebugGalaxy;

			if (firstGameSceneOverrideDeferred.IsPending())
			{
				firstGameSceneOverrideDeferred.Resolve(sceneDB.Map.Scene.RuntimePath);
			}
		}
	}

	public void LaunchIntoQuickplay()
	{
		if (launchDeferred.IsPending())
		{
			launchDeferred.Resolve();

			// Adds one to the player's approximate loadout difficulty; for example, 2.5 becomes
			// 3.5.
			var difficulty = 1f + difficultyHelper.CalculatePlayersApproximateCurrentLoadoutDifficulty();
			var encounterInstance = qpFactory.Create(new QuickPlayEncounterConfig {Difficulty = difficulty, MaxOpponents = 1});

			pendingEncounterManager.SetPendingEncounter(encounterInstance);

			if (firstGameSceneOverrideDeferred.IsPending())
			{
				firstGameSceneOverrideDeferred.Resolve(sceneDB.Battle.Scene.RuntimePath);
			}
		}
	}

	public void UnlockAllWeapons()
	{
		var fixedRewards = new FixedRewards();

		foreach (var weaponEntry in scriptableDatabase.AllWeaponBaseList)
		{
			// Skips permanent weapons. Each other weapon is granted at level 1 with a star tier
			// from 1 to 5, because the integer maximum of Random.Range is exclusive.
			if (weaponEntry.Value.RewardTag.Contains(WeaponRewardTag.PermanentWeapon)) continue;

			fixedRewards.FixedWeaponRewards.Add(new FixedWeaponReward
			{
				weaponId = weaponEntry.Key,
				level = 1,
				starTier = UnityEngine.Random.Range(1, 6)
			});
		}

		Snitch.Log(() => "Granting weapons: " + scriptableDatabase.AllWeaponBaseList.Select(o => o.Key).Aggregate((o1, o2) => o1 + ", " + o2));

		rewardManager.GetRewards(fixedRewards, null);
		rewardManager.CollectRewards(null);
	}
}
