/*
 * On initialization, builds the world map from the pending galaxy and only then sets up the
 * starting state; if no galaxy is pending, it only logs an error.
 */
using UnityEngine;
using DALRARA.SwitchBlade;
using Zenject;

public class WorldMapHarness : SwitchBladeInitializableBehaviour
{
	[SwitchBladeInject]
	private PendingGalaxyManager pendingGalaxyManager;

	[SwitchBladeInject]
	private MMMWorldMapInitializer initializer;

    [SwitchBladeInject]
    private WorldMapStartupController startupController;

    [SwitchBladeInject]
    private DiContainer diContainer;

    protected override void Initialized()
    {
		if (pendingGalaxyManager.PendingGalaxy != null)
		{
			initializer.InitializeGalaxy(pendingGalaxyManager.PendingGalaxy);
            startupController.SetupStartingState();
		}
		else
		{
			Snitch.LogError("No galaxy loaded!");
		}
	}
}
