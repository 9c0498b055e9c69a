/*
 * Options screen: it sets its margins and a version label, opens credits or code redeem as dive
 * panels that close through EndDive, toggles music and sound, and resets saved data. A reset
 * deletes the save folder, clears the inventory and then loads the menu scene.
 */
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.MarketplaceVersioning;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class NavigableOptionsPanel : NavigablePanel
{
	[SwitchBladeInject] CreditsPanel.Factory creditsFactory;
	[SwitchBladeInject] CodeRedeemPanel.Factory codeRedeemFactory;
	IDepthPanel activeDivePanel;

	public LayoutGroup MainPanelMargins;
	[SwitchBladeInject] AsyncLoadManager loadManager;
	[SwitchBladeInject] RenroRiaSceneDatabase sceneDB;
	[SwitchBladeInject] AudioManager audioManager;
	[SwitchBladeInject] IRuntimeBuildVersion runtimeBuildVersion;

	public TextMeshProUGUI VersionText;

	[SwitchBladeInject]Inventory inventory;

	public string panelLocalizedId
	{
		get { return "Options"; }
	}

	protected override void Initialized()
	{
		MainPanelMargins.padding.top = Mathf.RoundToInt(UserInterfaceConstants.GameHUDTopMargin);
		MainPanelMargins.padding.bottom = Mathf.RoundToInt(UserInterfaceConstants.NavOverlayWholeMargin + UserInterfaceConstants.BasicMargins.z);
		VersionText.text = string.Format("{0} ({1})", runtimeBuildVersion.BuildVersionString, 3854L.ToString());
	}

	public void OpenCredits()
	{
		// Every call builds a new dive panel; EndDive deactivates it and drops the reference.
		activeDivePanel = creditsFactory.Create(EndDive);
		activeDivePanel.SetActive(true);
		SetDive(true);
	}

	public void EndDive()
	{
		SetDive(false);
		activeDivePanel.SetActive(false);
		activeDivePanel = null;	
	}

	public void OpenCodeRedeem()
	{
		activeDivePanel = codeRedeemFactory.Create(EndDive);
		activeDivePanel.SetActive(true);
		SetDive(true);
	}

	public void ToggleMusic()
	{
		audioManager.ToggleMusic();
	}

	public void ToggleSound()
	{
		audioManager.ToggleSound();
	}

	public void ResetSave()
	{
		try
		{
			ES2.DeleteDefaultFolder();
		}
		catch
		{
			// No need to care at this point. This means our memory may be corrupted.
		}
		// This runs even when the folder delete throws, so the inventory is always cleared before
		// the menu scene loads.
		inventory.DebugForceClean();
		loadManager.TryLoadSceneAsync(sceneDB.Menu.Scene.RuntimePath);
	}
}
