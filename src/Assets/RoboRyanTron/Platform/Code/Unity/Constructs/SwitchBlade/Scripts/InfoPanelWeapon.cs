/*
 * Builds a pooled info panel for a selected weapon or ability, showing its avatar, localized name
 * and description, star tier, board cost and tile sprite, plus a confirmable dismiss action. The
 * nested Factory claims a panel from the pool, configures it, pushes it on the game navigation
 * stack and attaches a back button that pops it. Configure stores the star tier for
 * IStarTierProvider listeners and decides whether dismissal is allowed, based on the inventory
 * slot holding the weapon. Confirming a dismissal pays currency, deletes the weapon, reports the
 * transaction and closes the panel through the back button.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Zenject;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util;

public class InfoPanelWeapon : DepthPanel, IStarTierProvider
{
	public class Factory : IFactory<Action, SelectableWeaponWrapper, InfoPanelWeapon>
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

		public InfoPanelWeapon Create(Action onClose, SelectableWeaponWrapper forElement) 
		{
			// Configure runs on every claimed panel, before the panel is pushed onto the
			// navigation stack.
			var obj = pool.Claim<InfoPanelWeapon> (Instantiate, poolRoot);
			obj.Configure (forElement);

			navController.PushDepthPanel (obj);
			obj.onCancel = onClose;

			// The back button only pops the stack; onClose is kept separately in onCancel.
			obj.backButton = backButtonFactory.Create (() => navController.PopPanel (), navController.GetHighlight ());

			//Reset the scaling to the parent's to try to negate any scaling when using the parent panel,
			//before returning to the pool's parent

			obj.transform.SetParent (null);

			return obj;
		}

		public InfoPanelWeapon Instantiate()
		{
			var result = instantiator.InstantiatePrefabResourceForComponent<DepthPanel>("Prefabs/UI/InfoPanelWeapon");

			// The cast throws if the prefab's DepthPanel is not an InfoPanelWeapon. The pool
			// reference is stored so that CleanPanel can release the panel.
			var castedResult = (InfoPanelWeapon)result;
			castedResult.pool = pool;
			return castedResult;
		}
	}

	SelectableWeaponWrapper currentInfoSelection;

	#region Info Components
	[Header("Info Components")]
	public RectTransform SpriteArtArea;
	IFillableSlotAvatar currentAvatar;

	/// <summary>
	/// The event starts with an empty delegate, so OnTierUpdate can be raised without a null check.
	/// </summary>
	public event Action<int> OnTierUpdate = delegate {};

	public TextMeshProUGUI InfoName;
	public TextMeshProUGUI InfoDescriptionName;
	public TextMeshProUGUI InfoDescription;

	public Image categorySprite;
	public TextMeshProUGUI abilityCostText;
	public Image tileSprite;
	[SerializeField]
	private Sprite weaponSprite;
	[SerializeField]
	private Sprite abilitySprite;
	[SerializeField]
	private Animator modalAnimator;

	#endregion

	#region Functional Components
	[Header("Function Components")]
	public Button dismissModalButton;
	public RectTransform dismissConfirmButtonArea;
	ConfirmableCurrencyPurchaseButton dismissConfirmButton;

	[SwitchBladeInject]
	ConfirmableCurrencyPurchaseButton.Factory confirmableButtonFactory;
	[SwitchBladeInject]
	GameConstantsScriptable gameConstants;

	[SwitchBladeInject]
	CanvasCameraDepthHandler depthHandler;
	PoolingService pool;

	[SwitchBladeInject]
	SelectableElementAssetService prefabService;

	[SwitchBladeInject]
	MMMLocalizationHelper localizationHelper;

	[SwitchBladeInject]
	InventoryUI inventoryUI;
	[SwitchBladeInject]
	DamageTileMap damageMap;

	[SwitchBladeInject]
	EconTransactionFactory econTransactionFactory;
	[SwitchBladeInject]
	Inventory inventory;
	[SwitchBladeInject]
	IEconTransactionAnalyticsReporter econTransactionAnalyticsReporter;
	#endregion

	//Has to be stored for the IStarTierProvider
	int tier;

	/// <summary>
	/// Returns the tier stored by the last Configure call.
	/// </summary>
	public int Current {
		get {
			return tier;
		}
	}

	protected override void Initialized()
	{
		MainPanelMargins.padding.top = Mathf.RoundToInt(UserInterfaceConstants.GameHUDTopMargin + Mathf.Abs(UserInterfaceConstants.BasicMargins.y));
	}

	public void Configure(SelectableWeaponWrapper withElement)
	{
		currentInfoSelection = withElement;

		//Position the sprite
		currentAvatar = prefabService.CreateAvatar(withElement, SpriteArtArea, depthHandler, true);

		//Populate Info
		var name = localizationHelper.GetLocalizedString (currentInfoSelection.LocalizationID + "_name", LocalizedTextCategory.content.ToString ()).ToUpper();
		InfoName.text = name;
		InfoDescriptionName.text = name;
		InfoDescription.text = localizationHelper.GetLocalizedString (currentInfoSelection.LocalizationID + "_description", LocalizedTextCategory.content.ToString ());

		// The tier is stored before listeners are notified, so a handler that reads Current sees
		// the new value.
		tier = withElement.StarRating;
		OnTierUpdate (tier);

		// The cast throws if the slot found is not a UIWeaponSlot; a null result passes through
		// the cast unchanged.
		var searchInUISlotsResult = (UIWeaponSlot)(inventoryUI.GetWrappedSlottedItem (withElement.InstanceID));
		// Dismissal is blocked only for weapons sitting in a permanent weapon slot.
		if (searchInUISlotsResult == null) {
			//It was not in one of the slots
			dismissModalButton.interactable = true;
		} else {
			//It was in a slot, but not a permanent weapon slot and thus can still be deleted
			dismissModalButton.interactable = searchInUISlotsResult.WeaponType != WeaponType.permanent;
		}

		//Set up the dismiss confirm button
		dismissConfirmButton = confirmableButtonFactory.Create (new ConfirmableCurrencyPurchaseButton.Config {
			ExecuteOnAttempt = null,
			ExecuteOnConfirm = () => ConfirmDismiss(),
			ObservableText = new ObservableClass<string> ("<style=\"BasicCurrency\">+" + currentInfoSelection.StarRating * gameConstants.DismissalBaseCurrencyPerStarTier + "</style>"),
		}, dismissConfirmButtonArea);

		// For abilities and weapons, the cost and tile sprite come from the last board equipment
		// in the list; with no equipment, both keep what they showed before.
		var equipment = withElement.Equipment.GetBoardEquipments();
		switch (withElement.WeaponType) {
		case WeaponType.ability:
			categorySprite.sprite = abilitySprite;
			foreach(var bEquip in equipment) {
				abilityCostText.text = "x" + bEquip.Cost;
				tileSprite.sprite = damageMap.GetTileSprite(withElement.DamageType);
			}
			break;
		case WeaponType.weapon:
			categorySprite.sprite = weaponSprite;
			foreach(var bEquip in equipment) {
				abilityCostText.text = "x" + bEquip.Cost;
				tileSprite.sprite = damageMap.GetTileSprite(withElement.DamageType);
			}
			break;
		// Other types clear the category sprite but leave the cost text and tile sprite untouched.
		default:
			categorySprite.sprite = null;
			break;
		}
		// Both modal states are reset, so a reused panel opens with neither the dismiss view nor
		// the description view active.
		modalAnimator.SetBool("DismissActive", false);
		modalAnimator.SetBool("DescriptionActive", false);
	}

	public ConfirmResult ConfirmDismiss()
	{
		// Example: a StarRating of 3 with a per-tier constant of 10 deposits 30 basic currency,
		// the same figure shown on the confirm button.
		var econTransaction = econTransactionFactory.Create ();
		inventory.DepositCurrency (econTransaction, CurrencyType.BasicCurrency, currentInfoSelection.StarRating * gameConstants.DismissalBaseCurrencyPerStarTier);

		// A weapon in use is cleared from its UI slot before the inventory deletes it.
		if (currentInfoSelection.InUse) {
			inventoryUI.GetWrappedSlottedItem(currentInfoSelection.InstanceID).SetElement (null);
		}

		inventory.DeleteWeapon(currentInfoSelection.InstanceID);

		// The weapon is recorded as spent only after deletion, and the filled transaction is then
		// reported.
		econTransaction.ItemsSpent.AddWeapon (currentInfoSelection.BaseID, currentInfoSelection.InstanceID, currentInfoSelection.StarRating, currentInfoSelection.Level);
		econTransactionAnalyticsReporter.ReportWeaponDismissedTransaction (econTransaction);
		// Invoking the back button's click closes the panel the same way a user press would.
		backButton.Button.onClick.Invoke ();
		ModifySelection ();

		return new ConfirmResult (true);
	}

	/// <summary>
	/// Opening either view closes the other, so at most one of dismiss or description is active;
	/// closing one leaves the other as it was.
	/// </summary>
	public void ToggleDimiss()
	{
		var state = !modalAnimator.GetBool("DismissActive");
		modalAnimator.SetBool("DismissActive", state);
		if (state) {
			modalAnimator.SetBool ("DescriptionActive", false);
		}
	}

	public void ToggleInfo()
	{
		var state = !modalAnimator.GetBool("DescriptionActive");
		modalAnimator.SetBool ("DescriptionActive", state);
		if (state) {
			modalAnimator.SetBool("DismissActive", false);
		}	
	}

	public override void CleanPanel ()
	{
		base.CleanPanel ();

		currentAvatar.ReturnToPool ();
		currentAvatar = null;
		InfoName.text = string.Empty;
		InfoDescriptionName.text = string.Empty;
		InfoDescription.text = string.Empty;
		dismissConfirmButton.ReturnToPool ();

		pool.Release<InfoPanelWeapon> (this);
	}
}
