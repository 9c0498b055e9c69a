/*
 * Shows one quickplay encounter as a button. Configure stores the encounter, then uses the first
 * character of its right team to publish a star tier, fill the level and name texts, and spawn a
 * Spine avatar inside spineArea. The click listener added in Initialized focuses the play panel,
 * hands the stored encounter to the pending encounter manager and starts loading the battle scene.
 * Configure must run before a click or Clean, because both rely on state it sets.
 */
using System;
using DALRARA.SwitchBlade;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class QuickplayPanelButton : SwitchBladeInitializableBehaviour, IStarTierProvider
{
	[SerializeField] Button button;
	[SerializeField] TextMeshProUGUI levelText;
	[SerializeField] RectTransform spineArea;
	[SerializeField] TextMeshProUGUI nameText;

	[SwitchBladeInject] FillableSlotAvatarSpine.Factory spineFactory;
	IFillableSlotAvatar avatar;
	[SwitchBladeInject] AsyncLoadManager loadManager;
	[SwitchBladeInject] RenroRiaSceneDatabase sceneDB;
	[SwitchBladeInject] CombatCharacterInstanceRecipe.FactoryFromCombatTemplate characterRecipeFactory;
	[SwitchBladeInject] PendingEncounterManager encounterManager;
	[SwitchBladeInject] PendingMenuManager pendingMenu;

	[SerializeField] NavigablePanelScriptable playPanel;
	IEncounterInstance currentEncounter;

	/// <summary>
	/// Reported star tier; it stays at 5 until Configure replaces it with the first right-team
	/// character's tier.
	/// </summary>
	int tier = 5;
	public event Action<int> OnTierUpdate = delegate { };
	public int Current { get { return tier; } }

	protected override void Initialized()
	{
		button.onClick.AddListener(() =>
		{
			LoadEncounter();
		});
	}

	void LoadEncounter()
	{
		pendingMenu.SetFocus(playPanel);
		encounterManager.SetPendingEncounter(currentEncounter);
		loadManager.TryLoadSceneAsync(sceneDB.Battle.Scene.RuntimePath);
	}

	public void Configure(IEncounterInstance encounter)
	{
		currentEncounter = encounter;
		// Only index 0 of the right team is read; any other characters in that team do not affect
		// this button.
		var testChar = currentEncounter.RightTeam.Characters[0];
		tier = testChar.CharacterRecipe.Progress.StarTier.Current;
		// Raised right after the tier changes, so listeners read the new value through Current.
		OnTierUpdate(tier);
		levelText.text = testChar.CharacterRecipe.Progress.Level.Current.ToString();
		nameText.text = testChar.CharacterRecipe.Representation.LocalizedName;
		var charBase = testChar.CharacterRecipe.Representation.CharacterBase;
		avatar = spineFactory.Create(charBase.ComplexAssetPath, charBase.SpineZoomUI, charBase.SpineOffsetFullUI, spineArea);
	}
	public void Clean()
	{
		avatar.ReturnToPool();
		// Clearing the field means Clean has nothing to return again until the next Configure
		// creates an avatar.
		avatar = null;
	}
}
