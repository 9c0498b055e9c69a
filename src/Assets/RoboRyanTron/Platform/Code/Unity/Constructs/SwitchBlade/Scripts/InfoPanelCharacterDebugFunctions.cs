/*
 * Wires the serialized button so each click levels up the character currently selected in the
 * injected info panel, paying through a newly created economy transaction.
 */
using UnityEngine;
using UnityEngine.UI;
using DALRARA.SwitchBlade;

public class InfoPanelCharacterDebugFunctions : SwitchBladeInitializableBehaviour
{
	[SerializeField]
	private Button debugLevelUpButton;

	[SwitchBladeInject]
	private EconTransactionFactory econTransactionFactory;
	[SwitchBladeInject]
	private InfoPanelCharacter infoPanel;

	protected override void Initialized ()
	{
		debugLevelUpButton.onClick.AddListener (OnPressLevelCharacterUp);
	}

	private void OnPressLevelCharacterUp () {
		var econTransaction = econTransactionFactory.Create ();
		// The panel's level animation is suppressed only while the synchronous LevelUp call runs.
		infoPanel.PreventLevelAnimation = true;
		infoPanel.CurrentInfoSelection.LevelUp (econTransaction);
		infoPanel.PreventLevelAnimation = false;
	}
}
