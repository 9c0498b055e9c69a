/*
 * Builds a pooled info panel for a selected crystal, showing its avatar, localized name, star-tier
 * drop chances and up to three reward tiers. The nested Factory claims a panel from the pool,
 * configures it, pushes it onto the game navigation stack and attaches a back button that pops it.
 * Configure sets the avatar and name, then resizes and fills the chance rows, then builds the tier
 * reward rows. CleanPanel returns the avatar and tier rows, clears the name and releases the panel
 * back to the pool.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DALRARA.SwitchBlade;
using Zenject;
using TMPro;
using DALRARA.SwitchBlade.Util;


public class InfoPanelCrystal : DepthPanel 
{
	public class Factory : IFactory<Action, SelectableCrystalWrapper, InfoPanelCrystal>
	{
		IInstantiator instantiator;
		PoolingService pool;
		BackButton.Factory backButtonFactory;
		Transform poolRoot;
		PanelNavigationController navController;

		public Factory (
			IInstantiator instantiator,
			BackButton.Factory backButtonFactory,
			PoolingService pool,
			[Inject(Id = "Pool")] Transform poolRoot,
			[Inject(Id = "Game")] PanelNavigationController navController)
		{
			this.instantiator = instantiator;
			this.backButtonFactory = backButtonFactory;
			this.pool = pool;
			this.poolRoot = poolRoot;
			this.navController = navController;
		}

		public InfoPanelCrystal Create(Action onClose, SelectableCrystalWrapper forElement) 
		{
			// Instantiate is handed to the pool as the way to build a new panel; Configure then
			// runs on every claimed panel, whether new or reused.
			var obj = pool.Claim<InfoPanelCrystal> (Instantiate, poolRoot);
			obj.Configure (forElement);

			navController.PushDepthPanel (obj);
			obj.onCancel = onClose;

			// The back button's action only pops the navigation stack; the onClose callback
			// reaches the panel separately through onCancel.
			obj.backButton = backButtonFactory.Create (() => navController.PopPanel (), navController.GetHighlight ());

			//Reset the scaling to the parent's to try to negate any scaling when using the parent panel,
			//before returning to the pool's parent

			obj.transform.SetParent (null);
			
			return obj;
		}

		public InfoPanelCrystal Instantiate()
		{
			var result = instantiator.InstantiatePrefabResourceForComponent<DepthPanel>("Prefabs/UI/InfoPanelCrystal");

			var castedResult = (InfoPanelCrystal)result;
			castedResult.pool = pool;
			castedResult.Initialize ();
			//Add the Chance text as a element so we can instantiate more
			castedResult.currentChanceComps.Add (castedResult.CrystalChanceComp);
			// The template chance row becomes entry 0 of currentChanceComps, so later
			// configurations reuse it and clone any extra rows from it.
			return castedResult;
		}
	}

	SelectableCrystalWrapper currentInfoSelection;

	[SwitchBladeInject]
	RewardManager rewardManager;

	#region Info Components
	[Header("Info Components")]
	public RectTransform SpriteArtArea;
	IFillableSlotAvatar currentAvatar;

	public TextMeshProUGUI InfoName;

	public GameObject CrystalChanceComp;

	[SwitchBladeInject]
	TierRewardComp.Factory tierRewardFactory;
	RectTransform tierRewardHolder;
	public TierRewardComp TierRewardTemplate;
	public GameObject TierRewardSpacingTemplate;
	List<TierRewardComp> activeTierRewardComps = new List<TierRewardComp>();

	[SwitchBladeInject]
	IInstantiator instantiator;
	[SwitchBladeInject]
	SelectableElementAssetService prefabService;
	#endregion

	#region Function Components
	[SwitchBladeInject]
	CanvasCameraDepthHandler depthHandler;

	[SwitchBladeInject]
	MMMLocalizationHelper localizationHelper;

	PoolingService pool;
	#endregion

	List<GameObject> currentChanceComps = new List<GameObject> ();

	protected override void Initialized()
	{	
		//Magic numbers from the UI layout
		MainPanelMargins.padding.top = Mathf.RoundToInt(UserInterfaceConstants.GameHUDTopMargin + Mathf.Abs(UserInterfaceConstants.BasicMargins.y));

		// Tier rows are parented under the template's parent, which is captured here before the
		// template itself is returned to the pool.
		tierRewardHolder = TierRewardTemplate.transform.parent.GetComponent<RectTransform> ();
		TierRewardTemplate.ReturnToPool ();
	}
	private void Configure(SelectableCrystalWrapper forCrystal)
	{
		currentInfoSelection = forCrystal;

		//Position the sprite
		currentAvatar = prefabService.CreateAvatar (forCrystal, SpriteArtArea, depthHandler, true);

		//Populate info
		InfoName.text = localizationHelper.GetLocalizedString (currentInfoSelection.LocalizationID + "_name", LocalizedTextCategory.content.ToString ()).ToUpper();

		ConfigureChancePercentComp ();
		ConfigureTierRewardComps ();
	}

	void ConfigureTierRewardComps()
	{
		var sortedRewardsByLevel = rewardManager.GetCrystalRewardsLoadout (currentInfoSelection.CrystalInstance.FixedRewards, currentInfoSelection.CrystalInstance.LotteryRewards);

		//Show the top 3 tiers
		var showMax = 3;
		//Go in reverse order so the highest tier comes first
		for (int i=sortedRewardsByLevel.Keys.Count - 1; i >= Mathf.Max(0, sortedRewardsByLevel.Keys.Count - showMax); i--) {
			var tier = sortedRewardsByLevel.Keys [i];
			activeTierRewardComps.Add (tierRewardFactory.Create (tierRewardHolder, sortedRewardsByLevel [tier], tier));
		}

		//Hide the last seperator
		activeTierRewardComps [activeTierRewardComps.Count - 1].DisableSpacingElement ();
	}
	void ConfigureChancePercentComp()
	{
		var chances = currentInfoSelection.GetTopCrystalChances();

		//Have to enough comps to display all the possible chances
		while (currentChanceComps.Count < chances.Count) {
			// Each clone is copied from the template row and placed under the same parent.
			currentChanceComps.Add (instantiator.InstantiatePrefab (CrystalChanceComp, CrystalChanceComp.transform.parent));
		}
		// Surplus rows are removed from the end and destroyed; for example, 4 rows and 2 chances
		// destroy rows 3 and then 2. With zero chances, the template row at index 0 is destroyed
		// as well.
		while (currentChanceComps.Count > chances.Count) {
			var last = currentChanceComps [currentChanceComps.Count - 1];
			currentChanceComps.Remove (last);
			SwitchBladeControlExtensions.GameplayDestroy (last);
		}

		//Then populate them
		for (var i=0; i<chances.Count; i++) {
			var crystalSrCompText = currentChanceComps [i].transform.Find ("Text").GetComponent<TextMeshProUGUI> ();
			var crystalChanceComp = chances [i];
			crystalSrCompText.text = crystalChanceComp.StarTier.ToString ();

			// Chance is a fraction: 0.237 becomes RoundToInt(23.7) = 24, shown as "24%".
			currentChanceComps [i].transform.Find ("PercentChange").GetComponent<TextMeshProUGUI> ().text = Mathf.RoundToInt (chances[i].Chance * 100).ToString () + "%";

			// The adjustment is floored, so 2.9 shows as +2% and 0.5 floors to 0, which hides the
			// extra label.
			var additionalDropChance = Mathf.FloorToInt (currentInfoSelection.TopTierDropRateAdjustment ());
			var additionalChance = currentChanceComps [i].transform.Find ("AdditionalChance").gameObject;
			// The extra label appears only on the 5-star row, only for a non-zero floored
			// adjustment, and only when the crystal base resets its drop-rate modifier; every
			// other row hides it explicitly so reused rows keep no stale text.
			if (chances [i].StarTier == 5 && additionalDropChance != 0 && currentInfoSelection.CrystalInstance.CrystalBase.WillResetDropRateModifier) {
				additionalChance.SetActive (true);
				additionalChance.GetComponent<TextMeshProUGUI> ().text = "+" + additionalDropChance.ToString () + "%";
			} else {
				additionalChance.SetActive (false);
			}
		}
	}
		
	public override void CleanPanel ()
	{
		base.CleanPanel ();
			
		//Asset Service Things
		InfoName.text = string.Empty;
		// The avatar is returned and the reference dropped before the next Configure creates a new
		// one.
		currentAvatar.ReturnToPool ();
		currentAvatar = null;

		//Tier Rewards and prefab comps
		while (activeTierRewardComps.Count > 0) {
			// Rows are returned from the end so each RemoveAt shifts nothing.
			var lastElement = activeTierRewardComps.Count - 1;
			activeTierRewardComps [lastElement].ReturnToPool ();
			activeTierRewardComps.RemoveAt (lastElement);
		}

		// Release comes last, after the base cleanup and after every pooled child has been
		// returned.
		pool.Release<InfoPanelCrystal> (this);
	}

	public override void BeforeActivation ()
	{
		base.BeforeActivation ();
	}

	public override void AfterInactivation ()
	{
		base.AfterInactivation ();
	}
}
