/*
 * Shows one character in a pooled depth panel: spine art, name, level, five stat texts, an XP bar,
 * four weapon slots, and buttons that spend currency to level up or pay out currency to dismiss.
 * The Factory claims a panel from the pool, binds it to a character through Configure, pushes it
 * onto the navigation controller and attaches a back button and breadcrumbs. Instantiate does the
 * one-time prefab setup and slot building. A level change runs a coroutine that fills the XP bar
 * while hold lenses freeze the stat texts, then releases them one at a time. CleanPanel undoes
 * Configure's subscriptions, returns child objects to their pools and releases the panel itself.
 */
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util;
using DALRARA.SwitchBlade.Util.Lenses;
using DALRARA.SwitchBlade.Util.ReleaseBuildService;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class InfoPanelCharacter : DepthPanel, IEmptySlotProvider, IStarTierProvider
{
    /// <summary>
    /// Starts as an empty handler so it can be invoked without a null check.
    /// </summary>
    public event System.Action<int> OnTierUpdate = (int a) => { };

    public EmptySlotProfile EmptySlotProfile { get { return emptySlotProfile; } }

    public int Current { get { return tier; } }

    /// <summary>
    /// Built once by BuildSlots. Index order 0 to 3 matches the weapon loadout that ConfigureSlots
    /// assigns.
    /// </summary>
    private List<FillableSlot> allSlots = new List<FillableSlot>();

    private SelectableCharacterWrapper currentInfoSelection;
    public SelectableCharacterWrapper CurrentInfoSelection { get { return currentInfoSelection; } }

    [Header("Info Components")]
    public RectTransform SpineArtArea;
    private IFillableSlotAvatar currentAvatar;
    public TextMeshProUGUI InfoName;
    public TextMeshProUGUI InfoLevel;
    public List<TextMeshProUGUI> StatTexts;
    public List<Animator> StatAnimators;

    public Animator XPAnimator;
    [Header("Slot Components")]

    public FillableSlot SlotTemplate;
    public List<Transform> SlotHolders;
    public EmptySlotProfile emptySlotProfile;

    public AudioClip levelUpAudioClip;

    [Header("Function Components")]
    [SerializeField]
    private Animator modalAnimator;
    public RectTransform LevelUpButtonArea;

    [SerializeField]
    private TextMeshProUGUI DescriptionNameText;
    [SerializeField]
    private TextMeshProUGUI DescriptionText;

    [SwitchBladeInject]
    private ConfirmableCurrencyPurchaseButton.Factory levelUpButtonFactory;
    private ConfirmableCurrencyPurchaseButton levelUpButton;

    public Button DismissPanelButton;
    public RectTransform dismissConfirmButtonArea;
    private ConfirmableCurrencyPurchaseButton dismissConfirmButton;

    [SwitchBladeInject]
    private SelectionPanel.Factory selectionPanelFactory;
    [SwitchBladeInject]
    private SelectionSortingByEquipped sortByEquipped;
    [SwitchBladeInject]
    private SelectionSortingByColour sortByColour;
    [SwitchBladeInject]
    private IInstantiator instantiator;
    [SwitchBladeInject]
    private SelectableElementAssetService prefabService;

    private IDepthPanel depthPanel;
    [SwitchBladeInject]
    private InventoryUI inventoryUI;
    [SwitchBladeInject]
    private GameHud HUD;
    [SwitchBladeInject]
    private Inventory inventory;
    [SwitchBladeInject]
    private SelectableElementAssetService assetService;
    [SwitchBladeInject]
    private MMMLocalizationHelper localizationHelper;
    [SwitchBladeInject]
    private GameConstantsScriptable gameConstants;
    [SwitchBladeInject]
    private AudioPlayer audioPlayer;
    [SwitchBladeInjectOptional]
    private IReleaseBuildService releaseBuildService;
    private BreadcrumbPanel breadcrumbPanel;
    [SwitchBladeInject]
    private CharacterStats.Factory characterStatsFactory;
    [SwitchBladeInject]
    private EconTransactionFactory econTransactionFactory;
    [SwitchBladeInject]
    private IEconTransactionAnalyticsReporter econTransactionAnalyticsReporter;

    /// <summary>
    /// One hold per stat text. A non-null entry makes UpdateInfo leave that stat's text unchanged,
    /// so old values stay on screen during the level-up animation.
    /// </summary>
    private Lens[] statAnimationHoldLenses;
    private Coroutine levelUpRoutine;
    /// <summary>
    /// XP bar fill as a fraction from 0 to 1, used as the normalized time of the XP animation.
    /// </summary>
    private float cachedPercentXP;

    private int tier;

    private PoolingService pool;

    [Header("Debug")]
    [SerializeField]
    private InfoPanelCharacterDebugFunctions debugPrefab;
    private InfoPanelCharacterDebugFunctions activeDebugMenu;

    /// <summary>
    /// When set, a level change snaps the XP bar and level text instead of running the fill
    /// coroutine.
    /// </summary>
    private bool preventLevelAnimation;

    public bool PreventLevelAnimation
    {
        set { preventLevelAnimation = value; }
    }

    protected override void Initialized()
    {
        // The top padding clears the game HUD as well as the basic margin: a HUD margin of 100 and
        // a y margin of -24 give 124.
        MainPanelMargins.padding.top = Mathf.RoundToInt(UserInterfaceConstants.GameHUDTopMargin + Mathf.Abs(UserInterfaceConstants.BasicMargins.y));
        // Five slots, one per stat; UpdateInfo indexes this array by StatTexts index, and the
        // coroutine indexes StatAnimators by this array, so both lists need at least five entries.
        statAnimationHoldLenses = new Lens[5];
        if (releaseBuildService != null && releaseBuildService.IsReleaseBuild == false)
        {
            activeDebugMenu = instantiator.InstantiatePrefabForComponent<InfoPanelCharacterDebugFunctions>(
                   debugPrefab,
                   MainPanel.transform);
            activeDebugMenu.transform.localPosition = Vector3.zero;
            activeDebugMenu.transform.localScale = Vector3.one;
        }
    }

    private void Configure(SelectableCharacterWrapper withCharacter)
    {
        SelectableCharacterWrapper characterWrapper = withCharacter;

        currentInfoSelection = characterWrapper;
        currentAvatar = prefabService.CreateFullScreenSpine(characterWrapper, SpineArtArea);

        // The localization key is the character's LocalizationID with a suffix, and the result is
        // upper-cased for display.
        var info_name = localizationHelper.GetLocalizedString(currentInfoSelection.LocalizationID + "_name", LocalizedTextCategory.content.ToString()).ToUpper();
        InfoName.text = info_name;

        var description_text = localizationHelper.GetLocalizedString(currentInfoSelection.LocalizationID + "_description", LocalizedTextCategory.content.ToString()).ToUpper();

        var infoLevelLoc = localizationHelper.GetLocalizedString("panel_info_character_levelup", LocalizedTextCategory.menu.ToString());
        // The level-up button must exist before UpdateInfo runs, because UpdateInfo reads its
        // IsVisualizingConfirm state.
        levelUpButton = levelUpButtonFactory.Create(new ConfirmableCurrencyPurchaseButton.Config()
       {
           ExecuteOnAttempt = VerifyLevelUpCost,
           ExecuteOnConfirm = () => ConfirmLevelUp(),
           ObservableText = new ObservableConverterWithDefault<string, int>(
               string.Empty,
               (v) =>
               {
                   // v is the current LevelCost value, so a cost of 500 shows the localized label
                   // followed by 500 in the BasicCurrency style.
                   return infoLevelLoc + " " + "<style=\"BasicCurrency\">" + v + "</style>";
               },
               characterWrapper.LevelCost
           ),
           HighlightButton = true
       }, LevelUpButtonArea);
        // Switching the button into or out of its confirm state redraws the stats, with or without
        // the green upgrade preview.
        levelUpButton.IsVisualizingConfirm.OnValueChanged += UpdateInfo;

        DescriptionNameText.text = info_name;
        DescriptionText.text = description_text;

        UpdateInfo();
        // This subscription is removed in CleanPanel; without that, a pooled panel would keep
        // animating for a character it no longer shows.
        currentInfoSelection.CharacterInstance.Progress.Level.OnValueChanged += RunLevelUpAnimation;
        tier = withCharacter.StarRating;
        OnTierUpdate(tier);

        ConfigureSlots();

        // The reward is fixed here as StarRating times DismissalBaseCurrencyPerStarTier: 3 stars
        // at 50 each shows +150. ConfirmDismiss deposits the same product.
        dismissConfirmButton = levelUpButtonFactory.Create(new ConfirmableCurrencyPurchaseButton.Config()
        {
            ExecuteOnConfirm = () => ConfirmDismiss(),
            ObservableText = new ObservableClass<string>("<style=\"BasicCurrency\">+" + (currentInfoSelection.StarRating * gameConstants.DismissalBaseCurrencyPerStarTier) + "</style>")
        }, dismissConfirmButtonArea);

        // Dismissal is allowed only when more than two characters are owned: 3 enables the button,
        // 2 disables it.
        DismissPanelButton.interactable = inventory.GetAllCharacters().Count > 2;

        // Pooled panels keep animator state, so both modals are closed each time the panel is
        // configured.
        modalAnimator.SetBool("DismissActive", false);
        modalAnimator.SetBool("DescriptionActive", false);

        int xpTotal = currentInfoSelection.CharacterInstance.Progress.XP.Current;
        float xpForCurrentLevel = gameConstants.CharacterXpNeededToLevel(currentInfoSelection.Level) * 1.0f;
        // Float division gives the bar fraction, so 30 XP of the 120 needed plays the bar at 0.25.
        cachedPercentXP = xpTotal / xpForCurrentLevel;
        XPAnimator.Play("InfoPanelCharacterXP", 0, cachedPercentXP);
        InfoLevel.text = currentInfoSelection.Level.ToString();
    }

    private void RunLevelUpAnimation()
    {
        // With the animation prevented, the texts, bar and level are updated immediately and no
        // coroutine or hold lenses are created.
        if (preventLevelAnimation == true)
        {
            UpdateInfo();

            cachedPercentXP = 0.0f;
            XPAnimator.Play("InfoPanelCharacterXP", 0, cachedPercentXP);
            InfoLevel.text = currentInfoSelection.Level.ToString();
            return;
        }

        // A level change during a running animation stops it and finishes its holds first, so no
        // earlier lens is left behind when new ones are created.
        if (levelUpRoutine != null)
        {
            StopCoroutine(levelUpRoutine);
            for (int i = 0; i < statAnimationHoldLenses.Length; i++)
            {
                if (statAnimationHoldLenses[i] != null)
                {
                    statAnimationHoldLenses[i].Finish();
                    statAnimationHoldLenses[i] = null;
                }
            }
        }

        // Each new hold registers UpdateInfo through Always; while the entries are non-null,
        // UpdateInfo skips those stats.
        for (int i = 0; i < statAnimationHoldLenses.Length; i++)
        {
            statAnimationHoldLenses[i] = new Lens();
            statAnimationHoldLenses[i].Always(() =>
            {
                UpdateInfo();
            });
        }

        levelUpRoutine = StartCoroutine(LevelUpAnimation());
    }

    private IEnumerator LevelUpAnimation()
    {
        // Each step adds 0.04, capped at 1, and waits at least 0.025 seconds and at least one
        // frame. From 0.25 it takes 19 steps to reach 1. A bar that is already full skips the
        // loop.
        while (cachedPercentXP < 1)
        {
            cachedPercentXP = Mathf.Min(cachedPercentXP + 0.04f, 1.0f);
            var timer = 0.025f;
            XPAnimator.Play("InfoPanelCharacterXP", 0, cachedPercentXP);
            while (timer > 0)
            {
                timer -= Time.deltaTime;
                yield return null;
            }
        }

        // Once the bar is full it resets to 0 for the new level, bounces, and shows the new level
        // number.
        cachedPercentXP = 0.0f;
        XPAnimator.Play("InfoPanelCharacterXP", 0, cachedPercentXP);
        XPAnimator.SetTrigger("Bounce");
        InfoLevel.text = currentInfoSelection.Level.ToString();
        for (int i = 0; i < statAnimationHoldLenses.Length; i++)
        {
            var lens = statAnimationHoldLenses[i];
            // The entry is cleared before Finish, so any UpdateInfo run from then on writes this
            // stat again; stats are released 0.25 seconds apart, each with a bounce.
            statAnimationHoldLenses[i] = null;
            lens.Finish();

            StatAnimators[i].SetTrigger("Bounce");
            yield return new WaitForSeconds(0.25f);
        }

        levelUpRoutine = null;

    }

    private void UpdateInfo()
    {
        // At or above the maximum level the level-up button is made inactive, but the stats are
        // still drawn below.
        if (currentInfoSelection.Level >= gameConstants.MaxCharacterLevel)
        {
            levelUpButton.SetInactive();
        }

        List<int> upgradedStats = null;

        var currentStats = currentInfoSelection.Stats;
        // While the confirm state is shown, the stats for level + 1 are built and compared with
        // the current stats. Indices 0 to 4 are health, red, blue, green and purple, and they must
        // match currentStats in that order.
        if (levelUpButton.IsVisualizingConfirm.Current)
        {
            var cachedCharacterInstance = currentInfoSelection.CharacterInstance;
            var statsPostLevel = characterStatsFactory.Create(cachedCharacterInstance.Representation.CharacterBase, cachedCharacterInstance.Progress.StarTier.Current, cachedCharacterInstance.Progress.Level.Current + 1);

            upgradedStats = new List<int>()
            {
                statsPostLevel.GetStat(CharacterStatType.HealthStat).TotalStatValue - currentStats[0],
                statsPostLevel.GetStat(CharacterStatType.RedStat).TotalStatValue - currentStats[1],
                statsPostLevel.GetStat(CharacterStatType.BlueStat).TotalStatValue - currentStats[2],
                statsPostLevel.GetStat(CharacterStatType.GreenStat).TotalStatValue - currentStats[3],
                statsPostLevel.GetStat(CharacterStatType.PurpleStat).TotalStatValue - currentStats[4]
            };
        }

        for (int i = 0; i < StatTexts.Count; i++)
        {
            if (statAnimationHoldLenses[i] == null)
            {
                var statLevelUpTracker = string.Empty;
                if (levelUpButton.IsVisualizingConfirm.Current)
                {
                    // For example, health 120 now and 132 at the next level displays 120 followed
                    // by a green +12.
                    statLevelUpTracker = "<color=\"green\"> +" + upgradedStats[i] + "</color>";
                }
                StatTexts[i].text = (currentStats[i] + statLevelUpTracker);
            }
        }
    }

    private void BuildSlots()
    {
        // Slot 0 reuses the template itself. The other three are copies: slot 1 goes into
        // SlotHolders[0], and slots 2 and 3 go into SlotHolders[1], since i / 2 is integer
        // division.
        for (var i = 0; i < 4; i++)
        {
            var gameObj = SlotTemplate.gameObject;
            if (i != 0)
            {
                gameObj = instantiator.InstantiatePrefab(SlotTemplate.gameObject, SlotHolders[Mathf.FloorToInt(i / 2)]);
            }
            var fillableSlot = gameObj.GetComponent<FillableSlot>();
            allSlots.Add(fillableSlot);
        }
    }

    private void ConfigureSlots()
    {
        var weaponSlots = currentInfoSelection.GetWeaponLoadOut();
        // Listeners are removed first because pooled panels are reconfigured for each character.
        // The loadout must hold at least four slots.
        for (var i = 0; i < 4; i++)
        {
            var currentSlot = allSlots[i];
            currentSlot.Button.onClick.RemoveAllListeners();
            currentSlot.LinkedSlot = weaponSlots[i];
            currentSlot.Active = true;
            // currentSlot is declared inside the loop, so each closure captures its own slot and
            // reads LinkedSlot at click time.
            currentSlot.Button.onClick.AddListener(() =>
            {
                StartDive(currentSlot.LinkedSlot);
            });
        }
    }

    public void StartDive(IUISlot withSlot)
    {
        var weaponSlotCast = withSlot as UIWeaponSlot;
        // A permanent weapon opens a plain info panel, and a disabled slot does nothing. Any other
        // type falls through to a selection panel of every weapon, using the equipped and colour
        // sorting metrics.
        switch (weaponSlotCast.WeaponType)
        {
            case WeaponType.permanent:
                depthPanel = assetService.CreateInfoPanel(withSlot.Element.Data, EndDive);
                depthPanel.SetActive(true);
                SetDive(true);
                return;
            case WeaponType.disabled:
                return;
        }
        depthPanel = selectionPanelFactory.Create(
            new SelectionPanelInfo(
                EndDive,
                withSlot,
                inventoryUI.GetAllWeapons(),
                emptySlotProfile,
                null,
                null,
                new List<ISelectionSortingMetric>() { sortByEquipped, sortByColour },
                null
                )
          );
        depthPanel.SetActive(true);
        SetDive(true);
    }

    /// <summary>
    /// EndDive is the close callback for both kinds of dive panel StartDive can open.
    /// </summary>
    public void EndDive()
    {
        SetDive(false);
        depthPanel.SetActive(false);
        depthPanel = null;
    }

    public override void CleanPanel()
    {
        base.CleanPanel();
        // Teardown mirrors Configure and Factory.Create: handlers are removed, child objects are
        // returned to their pools, and any running level-up animation is stopped with its holds
        // finished.
        currentAvatar.ReturnToPool();
        currentAvatar = null;
        InfoName.text = string.Empty;
        levelUpButton.IsVisualizingConfirm.OnValueChanged -= UpdateInfo;
        currentInfoSelection.onChange -= UpdateInfo;
        currentInfoSelection.CharacterInstance.Progress.Level.OnValueChanged -= RunLevelUpAnimation;
        levelUpButton.ReturnToPool();
        dismissConfirmButton.ReturnToPool();
        breadcrumbPanel.ReturnToPool();

        if (levelUpRoutine != null)
        {
            StopCoroutine(levelUpRoutine);
            for (int i = 0; i < statAnimationHoldLenses.Length; i++)
            {
                if (statAnimationHoldLenses[i] != null)
                {
                    statAnimationHoldLenses[i].Finish();
                    statAnimationHoldLenses[i] = null;
                }
            }
        }

        // The panel goes back to the pool only after all of its state has been cleared.
        pool.Release(this);
    }

    private bool VerifyLevelUpCost()
    {
        var currencyType = CurrencyType.BasicCurrency;
        // The check fails only when the cost exceeds the balance, so a cost of 500 with a balance
        // of 500 passes.
        if (currentInfoSelection.LevelCost.Current > inventory.GetCurrency(currencyType))
        {
            HUD.InsufficientCurrency(currencyType);
            return false;
        }
        else
        {
            return true;
        }
    }

    private ConfirmResult ConfirmLevelUp()
    {
        var transaction = econTransactionFactory.Create();
        var currencyType = CurrencyType.BasicCurrency;
        // The balance is checked again at confirm time, because it is read anew here rather than
        // carried over from the attempt check.
        if (currentInfoSelection.LevelCost.Current > inventory.GetCurrency(currencyType))
        {
            HUD.InsufficientCurrency(currencyType);
            return new ConfirmResult(false);
        }
        // The same transaction receives the withdrawal and the level-up, so the analytics report
        // covers both.
        inventory.WithdrawCurrency(transaction, CurrencyType.BasicCurrency, currentInfoSelection.LevelCost.Current);
        var result = currentInfoSelection.LevelUp(transaction);

        econTransactionAnalyticsReporter.ReportCharacterLevelUpTransaction(transaction);

        audioPlayer.PlayClip(levelUpAudioClip, AudioMixerGroup.Menu);

        return new ConfirmResult(result);
    }

    public ConfirmResult ConfirmDismiss()
    {
        var transaction = econTransactionFactory.Create();
        // The reward is deposited before the character is deleted, using the same StarRating times
        // constant shown on the button.
        inventory.DepositCurrency(transaction, CurrencyType.BasicCurrency, currentInfoSelection.StarRating * gameConstants.DismissalBaseCurrencyPerStarTier);

        if (currentInfoSelection.InUse)
        {
            // An equipped character is first cleared from its slot, so the slot no longer points
            // at a deleted instance.
            inventoryUI.GetWrappedSlottedItem(currentInfoSelection.InstanceID).SetElement(null);
        }

        inventory.DeleteCharacter(currentInfoSelection.InstanceID);
        // The wrapper still holds the character's data after deletion, so the spent item can be
        // recorded here.
        transaction.ItemsSpent.AddCharacter(currentInfoSelection.CharacterInstance.Representation.CharacterBase.BaseID, currentInfoSelection.InstanceID, currentInfoSelection.StarRating, currentInfoSelection.Level);

        econTransactionAnalyticsReporter.ReportCharacterDismissedTransaction(transaction);

        // Invoking the back button closes this panel through the same path as a user pressing
        // back.
        backButton.Button.onClick.Invoke();
        ModifySelection();

        return new ConfirmResult(true);
    }

    public void ToggleDimiss()
    {
        // The two modals are exclusive: opening one closes the other, while closing one leaves the
        // other as it was.
        var current = !modalAnimator.GetBool("DismissActive");
        modalAnimator.SetBool("DismissActive", current);
        if (current == true)
        {
            modalAnimator.SetBool("DescriptionActive", false);
        }
    }

    public void ToggleInfo()
    {
        var current = !modalAnimator.GetBool("DescriptionActive");
        modalAnimator.SetBool("DescriptionActive", current);
        if (current == true)
        {
            modalAnimator.SetBool("DismissActive", false);
        }
    }

    public class Factory : IFactory<System.Action, SelectableCharacterWrapper, InfoPanelCharacter>
    {
        [SwitchBladeInject]
        private IInstantiator instantiator;
        [SwitchBladeInject]
        private PoolingService pool;
        [SwitchBladeInject]
        private BackButton.Factory backButtonFactory;
        [SwitchBladeInject]
        private Transform poolRoot;
        [SwitchBladeInject]
        private PanelNavigationController navController;
        [SwitchBladeInject]
        private BreadcrumbPanel.Factory breadcrumbPanelFactory;
        [SwitchBladeInject]
        private BreadcrumbManager breadcrumbManager;

        private List<BreadcrumbListener> weaponListener;

        public InfoPanelCharacter Create(Action onClose, SelectableCharacterWrapper forElement)
        {
            // Instantiate is handed to pool.Claim as the builder for a new panel. Configure then
            // runs on every claim, so per-character setup belongs in Configure and one-time setup
            // in Instantiate.
            var localObj = pool.Claim(Instantiate, poolRoot, Vector3.zero);

            localObj.Configure(forElement);

            navController.PushDepthPanel(localObj);
            localObj.onCancel = onClose;
            localObj.backButton = backButtonFactory.Create(navController.PopPanel, highlight: navController.GetHighlight());

            // The weapon breadcrumb listener list is built once and shared by every panel this
            // factory creates.
            if (weaponListener == null)
                weaponListener = new List<BreadcrumbListener>() { new BreadcrumbListener(breadcrumbManager.NewWeapons, breadcrumbManager.GetSprite(BreadcrumbType.WEAPON)) };

            localObj.breadcrumbPanel = breadcrumbPanelFactory.Create(localObj.MainPanel, weaponListener);

            // Detaching the panel from the pool root places it at the scene root.
            localObj.transform.SetParent(null);
            return localObj;
        }

        public InfoPanelCharacter Instantiate()
        {
            var localObj = (InfoPanelCharacter)instantiator.InstantiatePrefabResourceForComponent<DepthPanel>("Prefabs/UI/InfoPanelCharacter");
            // The pool is set before Initialize so that CleanPanel can later release the panel
            // back to it. BuildSlots runs once per instance because ConfigureSlots assumes all
            // four slots already exist.
            localObj.pool = pool;
            localObj.Initialize();
            localObj.BuildSlots();
            return localObj;
        }
    }
}
