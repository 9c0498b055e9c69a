/*
 * Runs the home screen's crystal unlock slot: it mirrors the inventory's crystal loadout slot,
 * starts the unlock timer for whatever crystal is placed there, and shows either a countdown with
 * a paid open button or a free open button once the timer reaches zero. SlotChanged events from
 * the loadout slot drive UpdateCrystalUnlockSlotComp and UpdateCrystal, while Update polls the
 * cached crystal every frame to tick the timer and switch to the ready state. Opening a crystal
 * holds the slot until the animator reaches the sequence end state, then refreshes the UI.
 * Tutorial state decides whether the slot is highlighted and which requirement is handed to the
 * crystal selection dive.
 */
using System.Collections;
using System.Collections.Generic;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util;
using DALRARA.SwitchBlade.Util.Lenses;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


public class NavigableHomePanel : NavigablePanel, IEmptySlotProvider
{
	public FillableSlot CrystalUnlockSlot;
	public TextMeshProUGUI TimerText;
	public EmptySlotProfile emptySlotProfile;
	public Button OpenCrystalButton;
	public LayoutGroup MainPanelMargins;
	public TextMeshProUGUI EmptyText;
	public AudioClip crystalReadyClip;

	// ReSharper disable once InconsistentNaming
	[SwitchBladeInject]SelectionPanel.Factory selectionPanelFactory;
	/// <summary>
	/// Selection panel for the current dive; it is reused while non-null and cleared by EndDive, so
	/// each new dive builds a fresh one.
	/// </summary>
	IDepthPanel myDivePanel;

	[SwitchBladeInject]SelectionSortingByTimer byTimer;

	[SwitchBladeInject]GameHud HUD;

	ISequencePanel currentSequencePanel;

	[SwitchBladeInject] InventoryUI inventoryUI;

	[SwitchBladeInject] Inventory inventory;

	[SwitchBladeInject]ConfirmableCurrencyPurchaseButton.Factory confirmButtonFactory;

	[SwitchBladeInject] AudioPlayer audioPlayer;

	/// <summary>
	/// The pooled paid open button; at most one exists, because it is always returned to the pool
	/// before being replaced or dropped.
	/// </summary>
	ConfirmableCurrencyPurchaseButton confirmButton;

	public RectTransform PurchaseOpenButtonSlot;

	public LayoutGroup CrystalAreaMargins;

	[SwitchBladeInject] ITimeService timeService;

	[SwitchBladeInject] TutorialTracker tutorialTracker;

	[SwitchBladeInject] EconTransactionFactory econTransactionFactory;

	[SwitchBladeInject] IEconTransactionAnalyticsReporter econTransactionAnalyticsReporter;

	ObservableStruct<bool> currentHighlight;

	/// <summary>
	/// Lens on the crystal in the linked slot, cached by UpdateCrystal and polled every frame by
	/// Update.
	/// </summary>
	ILens<ISelectableElement> currentCrystal;

	IUISlot crystalSlotUI;

	public string panelLocalizedId
	{
		get { return "Home"; }
	}

	public EmptySlotProfile EmptySlotProfile
	{
		get { return emptySlotProfile; }
	}

	protected override void Initialized()
	{
		base.Initialized();
		CrystalUnlockSlot.Button.onClick.AddListener(() => StartDive());
		OpenCrystalButton.onClick.AddListener(() => OpenCrystal(null));
		TimerText.gameObject.SetActive(false);
		OpenCrystalButton.gameObject.SetActive(false);
		crystalSlotUI = inventoryUI.GetCrystalLoadOut();
		CrystalUnlockSlot.LinkedSlot = crystalSlotUI;
		// Subscribed before UpdateCrystal, so on each slot change the UI is refreshed before the
		// unlock is started.
		crystalSlotUI.SlotChanged += UpdateCrystalUnlockSlotComp;
		UpdateCrystalUnlockSlotComp();
		UpdateNotification();
		MainPanelMargins.padding.top = Mathf.RoundToInt(UserInterfaceConstants.GameHUDTopMargin);
		int navMargin = Mathf.Max(Mathf.RoundToInt(UserInterfaceConstants.GameHUDTopMargin), Mathf.RoundToInt(UserInterfaceConstants.NavOverlayWholeMargin));
		// Together with the main panel's top padding, this places the crystal area navMargin from
		// the top; e.g. top 40 and nav 100 give 60 here and 100 at the bottom, and when nav is
		// smaller the top padding is 0.
		CrystalAreaMargins.padding.top = navMargin - Mathf.RoundToInt(UserInterfaceConstants.GameHUDTopMargin);
		CrystalAreaMargins.padding.bottom = navMargin;
		UpdateCrystal();
		crystalSlotUI.SlotChanged += UpdateCrystal;
		
		// The highlight starts off; UpdateHighlight sets it from tutorial state after activation
		// and after an unlock sequence.
		currentHighlight = new ObservableStruct<bool>(false);
		CrystalUnlockSlot.ConfigureHighlight(currentHighlight);
	}
	
	void OnDestroy()
	{
		// crystalSlotUI is null if Initialized never ran, so there is nothing to unsubscribe.
		if (crystalSlotUI != null)
		{
			crystalSlotUI.SlotChanged -= UpdateCrystalUnlockSlotComp;
			crystalSlotUI.SlotChanged -= UpdateCrystal;
		}
	}

	void UpdateCrystal ()
	{
		currentCrystal = CrystalUnlockSlot.LinkedSlot.Element;
		if(currentCrystal != null && currentCrystal.Data != null)
		{
			// Runs on every slot change that leaves a crystal in the slot, stamping the unlock
			// with the current UTC time.
			inventory.StartCrystalUnlock(currentCrystal.Data.InstanceID, timeService.CurrentUTCDateTime);
		}
	}

	void UpdateCrystalUnlockSlotComp()
	{
		// While ClearCrystalSlotDuringUnlockSequence holds the slot the UI is left frozen; that
		// coroutine calls this method again after releasing it.
		if (CrystalUnlockSlot.IsHolding)
		{
			return;
		}
		if(confirmButton != null)
		{
			confirmButton.ReturnToPool();
			confirmButton = null;
		}
		if(CrystalUnlockSlot.LinkedSlot.Element != null)
		{
			SelectableCrystalWrapper crystal = CrystalUnlockSlot.LinkedSlot.Element.Data as SelectableCrystalWrapper;
			// An elapsed timer shows the free open button; otherwise the countdown and a paid
			// purchase button are shown.
			if(crystal.GetRemainingTime() == 0)
			{
				TimerText.gameObject.SetActive(false);
				OpenCrystalButton.gameObject.SetActive(true);
			}
			else
			{
				TimerText.gameObject.SetActive(true);
				OpenCrystalButton.gameObject.SetActive(false);

				confirmButton = confirmButtonFactory.Create
				(
					new ConfirmableCurrencyPurchaseButton.Config
					{
						ExecuteOnAttempt = VerifyCrystalCanBeOpened,
						ExecuteOnConfirm = PurchaseOpenCrystal,
						ObservableText = new ObservableConverterWithDefault<string, int>
						(
							string.Empty, 
							a => "<style=\"PremiumCurrency\">" + a + "</style>", 
							crystal.Price
						)
					},
					PurchaseOpenButtonSlot
				);
			}
			EmptyText.gameObject.SetActive(false);
		}
		else
		{
			TimerText.gameObject.SetActive(false);
			OpenCrystalButton.gameObject.SetActive(false);
			EmptyText.gameObject.SetActive(true);
		}
	}

	void Update()
	{
		if(currentCrystal != null)
		{
			SelectableCrystalWrapper crystal = currentCrystal.Data as SelectableCrystalWrapper;
			// The timer text is refreshed every frame, even while it is hidden.
			TimerText.text = crystal.GetCurrentTimerValue(true);
			if(crystal.GetRemainingTime() == 0)
			{
				if(confirmButton != null)
				{
					confirmButton.ReturnToPool();
					confirmButton = null;
				}
				TimerText.gameObject.SetActive(false);
				OpenCrystalButton.interactable = crystal.GetMainFocusButtonOverride().IsCurrentlyValid();
				// The activeSelf check makes the ready clip play only on the frame the button
				// first appears, not on every frame after.
				if(!OpenCrystalButton.gameObject.activeSelf)
				{
					OpenCrystalButton.gameObject.SetActive(true);
					audioPlayer.PlayClip(crystalReadyClip, AudioMixerGroup.Menu);
				}
			}
		}
	}

	void UpdateNotification()
	{
		var crystals = inventoryUI.GetAllCrystals();
		int crystalCount = 0;
		for(int crystalIndex = 0; crystalIndex < crystals.Count; ++crystalIndex)
		{
			SelectableCrystalWrapper crystal = crystals[crystalIndex].Data as SelectableCrystalWrapper;
			if(crystal.GetRemainingTime() > 0)
			{
				crystalCount += 1;
			}
			// Finish is called on every lens obtained from GetAllCrystals.
			crystals[crystalIndex].Finish();
		}
	}

	public void OpenCrystal(EconTransaction econTransaction)
	{
		if(CrystalUnlockSlot.LinkedSlot.Element != null)
		{
			SelectableCrystalWrapper crystal = CrystalUnlockSlot.LinkedSlot.Element.Data as SelectableCrystalWrapper;
			StartCoroutine(ClearCrystalSlotDuringUnlockSequence(crystal));
			// A null transaction means a free open from the ready button; the floored remaining
			// time is recorded as time spent, e.g. 0.7 seconds becomes 0. Paid opens pass in a
			// transaction that already holds the currency withdrawal.
			if(econTransaction == null)
			{
				econTransaction = econTransactionFactory.Create();
				econTransaction.ItemsSpent.AddTime(Mathf.FloorToInt(crystal.GetRemainingTime()));
				econTransactionAnalyticsReporter.ReportCrystalOpenTransaction(econTransaction, Mathf.FloorToInt(crystal.GetRemainingTime()));
			}
			crystal.OpenCrystal(this, econTransaction);
		}
	}

	IEnumerator ClearCrystalSlotDuringUnlockSequence(SelectableCrystalWrapper crystal)
	{
		Lens temp = CrystalUnlockSlot.RequestHold();
		// Polled once per frame until the panel animator reaches the sequence end state.
		while(!IsInAnimationState("NavigablePanelSequenceEnd"))
		{
			yield return null;
		}
		temp.Finish();
		UpdateNotification();
		UpdateCrystalUnlockSlotComp();
		UpdateHighlight();
	}

	bool VerifyCrystalCanBeOpened()
	{
		if(CrystalUnlockSlot.LinkedSlot.Element != null)
		{
			SelectableCrystalWrapper crystal = CrystalUnlockSlot.LinkedSlot.Element.Data as SelectableCrystalWrapper;
			CurrencyType type = CurrencyType.PremiumCurrency;
			// The crystal can be opened when its price equals the balance exactly; only a price
			// above the balance triggers the HUD notice and false.
			if (crystal.Price.Current > inventory.GetCurrency(type))
			{
				HUD.InsufficientCurrency(type);
			}
			else
			{
				return true;
			}
		}
		return false;
	}

	ConfirmResult PurchaseOpenCrystal()
	{
		if (CrystalUnlockSlot.LinkedSlot.Element != null)
		{
			SelectableCrystalWrapper crystal = CrystalUnlockSlot.LinkedSlot.Element.Data as SelectableCrystalWrapper;
			CurrencyType type = CurrencyType.PremiumCurrency;
			// The balance is checked again at confirm time, independently of
			// VerifyCrystalCanBeOpened, before any currency is withdrawn.
			if (crystal.Price.Current > inventory.GetCurrency(type))
			{
				HUD.InsufficientCurrency(type);
			} 
			else
			{
				var econTransaction = econTransactionFactory.Create();
				inventory.WithdrawCurrency(econTransaction, CurrencyType.PremiumCurrency, crystal.Price.Current);
				OpenCrystal(econTransaction);
				econTransactionAnalyticsReporter.ReportCrystalOpenTransaction(econTransaction, Mathf.FloorToInt(crystal.GetRemainingTime()));
				return new ConfirmResult(true, null);
			}
		}
		return new ConfirmResult(false, null);
	}

	public void StartDive()
	{
		SetDive(true);
		if(myDivePanel == null)
		{
			myDivePanel = selectionPanelFactory.Create
			(
				new SelectionPanelInfo
				(
					EndDive,
					CrystalUnlockSlot.LinkedSlot,
					inventoryUI.GetAllCrystals(),
					emptySlotProfile,
					null,
					GetTutorialReq(),
					new List<ISelectionSortingMetric> { byTimer },
					byTimer
				)
			);
		}
		myDivePanel.SetActive(true);
	}

	public TutorialRequirement GetTutorialReq()
	{
		if(tutorialTracker.ActivePhase.Current != null)
		{
			TutorialRequirement req = tutorialTracker.CurrentRequirement.Current;
			// An exact type match, so subclasses of TutorialRequirementOpenCrystal are not
			// returned.
			if(req.GetType() == typeof(TutorialRequirementOpenCrystal)) 
			{
				return req;
			}
		}
		return null;
	}

	public void EndDive()
	{
		SetDive(false);
		myDivePanel.SetActive(false);
		myDivePanel = null;
		UpdateNotification();
	}

	public override void AfterInactivation()
	{
		// The slot is deactivated before the base class hides the animation handle;
		// BeforeActivation mirrors this by reactivating it after the base call.
		CrystalUnlockSlot.Active = false;
		base.AfterInactivation();
	}

	public override void BeforeActivation()
	{
		base.BeforeActivation();
		CrystalUnlockSlot.Active = true;
	}

	public override void AfterActivation()
	{
		base.AfterActivation();
		UpdateHighlight();
		if(currentCrystal != null)
		{
			SelectableCrystalWrapper crystal = currentCrystal.Data as SelectableCrystalWrapper;
			// A crystal that is already ready when the panel is shown plays the ready clip here,
			// because Update only plays it when the open button changes from hidden to shown.
			if(crystal.GetRemainingTime() == 0.0f) 
			{
				audioPlayer.PlayClip(crystalReadyClip, AudioMixerGroup.Menu);
			}
		}
	}

	void UpdateHighlight()
	{
		// The highlight is on only while a tutorial phase is active and an open crystal beg is
		// active.
		if (tutorialTracker.ActivePhase.Current != null)
		{
			var openCrystalBeg = tutorialTracker.GetActiveBeg<TutorialBegOpenCrystal>();
			if (openCrystalBeg != null)
			{
				currentHighlight.UpdateValue(true);
			}
			else
			{
				currentHighlight.UpdateValue(false);
			}
		}
		else
		{
			currentHighlight.UpdateValue(false);
		}
	}
}
