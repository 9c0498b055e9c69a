/*
 * Drives the world-map progression panel, made of a focus view for the selected encounter node and
 * pooled currency-reward widgets. FocusOnEncounter clears the previous avatar, background and
 * reward widgets, then fills in the name, tabs, lottery and currency rewards. It also starts
 * DisplayEncounter, which cycles through enemy previews and publishes each enemy's star tier
 * through Current and OnTierUpdate; CloseFocus undoes most of this. Tutorial state from the
 * tracker and the map action queue decides the back button, the battle button's interactability
 * and the pointing-finger hints, which coroutines build once their UI is ready. Tracker and
 * character-level handlers are removed in OnDestroy, along with any fingers.
 */
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util;
using DALRARA.SwitchBlade.Util.ReleaseBuildService;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Slot = global::Slot;
using TMPro;
using Zenject;

/// <summary>
/// Shows one currency reward as an icon and an x-prefixed amount; instances are pooled and handed
/// out by the nested Factory.
/// </summary>
public class ProgressionMapPanelRewardComp : SwitchBladeInitializableBehaviour {
    /// <summary>
    /// Create claims a widget from the pool, giving Claim the Instantiate method and poolRoot, then
    /// reparents, rescales and configures it.
    /// </summary>
    public class Factory : IFactory<Currency, Transform, ProgressionMapPanelRewardComp> {
        [SwitchBladeInject]
        IInstantiator instantiator;
        [SwitchBladeInject]
        PoolingService pool;
        [SwitchBladeInject]
        Transform poolRoot;

        /// <summary>
        /// Widget template, loaded from the panel prefab on the first Instantiate and reused
        /// afterwards.
        /// </summary>
        GameObject template;

        public ProgressionMapPanelRewardComp Create(Currency param, Transform parent) {
            var toReturn = pool.Claim<ProgressionMapPanelRewardComp>(Instantiate, poolRoot);
            // Passing false keeps the stored local position, rotation and scale instead of
            // recomputing them to hold the world pose; scale is then forced to one.
            toReturn.transform.SetParent(parent, false);
            toReturn.transform.localScale = Vector3.one;
            toReturn.Configure(param);
            return toReturn;
        }

        ProgressionMapPanelRewardComp Instantiate() {
            if (template == null) {
                // Takes the first reward widget inside the panel prefab and keeps its GameObject
                // as the template for all clones.
                template = Resources.Load<GameObject>("Prefabs/UI/ProgressionMapPanel").GetComponentInChildren<ProgressionMapPanelRewardComp>().gameObject;
            }
            var instance = instantiator.InstantiatePrefabForComponent<ProgressionMapPanelRewardComp>(template);

            return instance;
        }
    }

    [SerializeField]
    TMPro.TextMeshProUGUI amountText;

    [SerializeField]
    UnityEngine.UI.Image sprite;

    [SerializeField]
    Sprite baseCurrencySprite;

    [SerializeField]
    Sprite premiumCurrencySprite;

    [SwitchBladeInject]
    PoolingService pool;

    /// <summary>
    /// Picks the icon by currency type; any other type leaves the current sprite in place. The
    /// amount is shown as x plus the number, so 250 becomes x250.
    /// </summary>
    public void Configure(Currency currency) {
        switch (currency.Type) {
        case CurrencyType.BasicCurrency:
            sprite.sprite = baseCurrencySprite;
            break;
        case CurrencyType.PremiumCurrency:
            sprite.sprite = premiumCurrencySprite;
            break;
        }

        amountText.text = "x"+currency.Amount;
    }

    /// <summary>
    /// Clears the icon and text before release, so a reused widget shows nothing stale until
    /// Configure runs again.
    /// </summary>
    public void ReturnToPool() {
        sprite.sprite = null;
        amountText.text = string.Empty;
        pool.Release(this);
    }
}

/// <summary>
/// Also serves as IStarTierProvider, exposing the star tier of the enemy currently being previewed.
/// </summary>
public class ProgressionMapPanel : SwitchBladeInitializableBehaviour, IStarTierProvider
{
    [Header("Panel Components")]
    public Animator PanelAnimator;

    public LayoutGroup MainPanelMargins;

    [Header("Main Components")]
    public List<RectTransform> CharacterPortraits;

    public List<TextMeshProUGUI> CharacterLevels;

    public SequencedInfoWindow TipsWindow;

    public GameObject TipComp;

    public WorldMapAdvanceZoneIndicatorController ZoneIndicators;

    [Header("Focus Components")]
    public TextMeshProUGUI NameText;
    public TextMeshProUGUI LevelText;
    List<GameObject> activeStars;
    public GameObject RewardComp;
    public LayoutGroup BasePadding;

    public RectTransform CharacterAvatar;
    /// <summary>
    /// The running DisplayEncounter coroutine, stopped whenever the focus changes or closes.
    /// </summary>
    Coroutine PreviewEncounterRoutine;
    public List<Animator> tabs;

    public BaseDispatcher DispatcherFocusPanelIn;
    public BaseDispatcher DispatcherFocusPanelOut;

    public RectTransform areaBGRect;
    /// <summary>
    /// Area background avatar for the focused encounter, returned to the pool before a new one is
    /// made.
    /// </summary>
    IFillableSlotAvatar areaBG;
    public Button battleButton;

    public ProgressionMapPanelRewardComp rewardCompTemplate;


    [SwitchBladeInject]
    ProgressionMapPanelRewardComp.Factory rewardCompFactory;
    /// <summary>
    /// Reward widgets created for the current focus; FocusOnEncounter returns all of them to the
    /// pool before building new ones.
    /// </summary>
    List<ProgressionMapPanelRewardComp> activeRewardComps = new List<ProgressionMapPanelRewardComp>();

    /// <summary>
    /// Parent for the reward widgets, taken from the scene template's parent in Initialized.
    /// </summary>
    Transform rewardCompHolder;

    public ProgressionMapLotteryRewardsVisualizer lotteryRewardVisualizer;

    [SwitchBladeInject]
    FillableSlotAvatarSpine.Factory spineFactory;

    /// <summary>
    /// Spine avatar of the enemy currently previewed.
    /// </summary>
    IFillableSlotAvatar avatar;

    [SwitchBladeInject]
    FillableSlotAvatarSprite.Factory spriteFactory;

    [Header("Other")]
    public NavigablePanelScriptable playPanel;

    /// <summary>
    /// Starts with an empty handler, so DisplayEncounter can invoke it even when nothing has
    /// subscribed.
    /// </summary>
    public event Action<int> OnTierUpdate = (int a) => { };

    [SerializeField]
    RectTransform swipeVisualizationRight;

    [SerializeField]
    RectTransform swipeVisualizationLeft;

    [SerializeField]
    RectTransform swipeVisualizationCentre;

    [Header("Debug")]
    [SerializeField]
    ProgressionMapDebugMenu zoneDebugMenuPrefab;
    [SerializeField]
    ProgressionMapNodeDebugPanel nodeDebugMenuPrefab;
    [SerializeField]
    GameObject zoneDebugMenuParent;
    [SerializeField]
    GameObject nodeDebugMenuParent;


    [SwitchBladeInject]
    BackButton.Factory backButtonFactory;

    BackButton backButton;
    /// <summary>
    /// Null means no highlight; ConfigureBackButton sets it to true only while a tutorial beg
    /// points at a scene other than the map.
    /// </summary>
    ObservableStruct<bool> backButtonHighlight;

    [SwitchBladeInject]
    AsyncLoadManager loadManager;

    [SwitchBladeInject]
    RenroRiaSceneDatabase sceneDB;

    [SwitchBladeInject]
    PendingMenuManager pendingNavigable;

    [SwitchBladeInject]
    WorldMapEncounterHandler encounterHandler;

    [SwitchBladeInject]
    Inventory inventory;

    [SwitchBladeInject]
    GalaxyProgress galaxyProgress;

    [SwitchBladeInject]
    CombatCharacterInstanceRecipe.FactoryFromCombatTemplate characterRecipeFactory;

    [SwitchBladeInject]
    IWorldMapStructureProvider mapStructureProvider;

    [SwitchBladeInject]
    IInstantiator instantiator;

    MMMMapNodeEncounter selectedEncounterNode;

    [SwitchBladeInject]
    MMMLocalizationHelper localizationHelper;

    [SwitchBladeInject]
    GameConstantsScriptable gameConstants;

    [SwitchBladeInject]
    MMMWorldMapActionQueue actionQueue;

    [SwitchBladeInject]
    TutorialTracker tracker;
    ObservableStruct<bool> battleButtonHighlight = new ObservableStruct<bool>(false);

    [SwitchBladeInject]
    IAssetRetrievalService assetRetrieval;

    bool started = false;

    /// <summary>
    /// Optional; when it is absent, no debug menus are created.
    /// </summary>
    [SwitchBladeInjectOptional]
    IReleaseBuildService releaseBuildService;

    [SwitchBladeInject]
    CanvasCameraDepthHandler depthHandler;

    [SwitchBladeInject]
    PointyFinger.Factory pointyFingerFactory;

    PointyFinger pointyFinger;
    Coroutine waitToBuildPointyFinger;

    PointyFinger swipePointyFinger;
    Coroutine waitToBuildSwipe;

    /// <summary>
    /// Mirrors the animator's Focus bool, so raising and lowering each dispatch only once per
    /// change.
    /// </summary>
    bool focusPanelRaised = false;

    protected override void Initialized() {
        // Top padding is the HUD margin plus the absolute y of the basic margins, rounded; for
        // example, 100 and -24.4 give 124.
        MainPanelMargins.padding.top = Mathf.RoundToInt(UserInterfaceConstants.GameHUDTopMargin + Mathf.Abs(UserInterfaceConstants.BasicMargins.y));

        MainPanelMargins.padding.left = Mathf.RoundToInt(UserInterfaceConstants.BackButtonXOffset);
        BasePadding.padding.bottom = Mathf.RoundToInt(UserInterfaceConstants.BasicMargins.z);

        ConfigureTips();
        ConfigurePortraits();        

        // Debug menus appear only when a release-build service is injected and it reports a
        // non-release build.
        if (releaseBuildService != null && !releaseBuildService.IsReleaseBuild) {
            instantiator.InstantiatePrefabForComponent<ProgressionMapDebugMenu>(zoneDebugMenuPrefab, zoneDebugMenuParent.transform);
            instantiator.InstantiatePrefabForComponent<ProgressionMapNodeDebugPanel>(nodeDebugMenuPrefab, nodeDebugMenuParent.transform);
        }

        // The scene's own template widget is read for its parent and then handed to the pool, so
        // widgets made by the factory land in the same layout holder.
        rewardCompHolder = rewardCompTemplate.transform.parent;
        rewardCompTemplate.ReturnToPool();

        // Changes in the tutorial requirement, and the action queue starting or finishing, each
        // refresh the back button and the zone-swipe hint; the two calls at the end set the
        // initial state.
        tracker.CurrentRequirement.OnValueChanged += ConfigureBackButton;
        tracker.CurrentRequirement.OnValueChanged += UpdateZoneSwipe;

        actionQueue.OnWillStartExecution += UpdateActions;
        actionQueue.OnFinishedExecution += UpdateActions;

        UpdateZoneSwipe();
        ConfigureBackButton();
    }

    /// <summary>
    /// Shared handler for the action queue's start and finish events.
    /// </summary>
    void UpdateActions() {
        ConfigureBackButton();
        UpdateZoneSwipe();
    }

    /// <summary>
    /// hideBackButton stays true unless a tutorial requirement is active and either no
    /// navigate-to-scene beg exists or its scene is the map. When the beg points elsewhere, the
    /// button gets a highlight instead. The button is created on the first call only, and it is
    /// interactable only while the action queue has nothing pending.
    /// </summary>
    void ConfigureBackButton() {
        var currentReq = tracker.CurrentRequirement.Current;
        bool hideBackButton = true;
        if (currentReq != null) {
            var beg = tracker.GetActiveBeg<TutorialBegNavigateToScene>();
            if (beg == null || beg.Scene == sceneDB.Map) {
                hideBackButton = false;
                if (backButtonHighlight != null) {
                    backButtonHighlight = null;
                }
            }
            else {
                backButtonHighlight = new ObservableStruct<bool>(true);
            }
        }
        else {
            if (backButtonHighlight != null) {
                backButtonHighlight = null;
            }
        }

        if (backButton == null) {
            backButton = backButtonFactory.Create(ToMenu, null);
            backButton.SetInteractable(true);
        }

        backButton.SetInteractable(!actionQueue.HasPending);

        backButton.ConfigureHighlight(backButtonHighlight);

        backButton.SetHide(!hideBackButton);
    }

    /// <summary>
    /// Gates the battle button by tutorial state. A TutorialRequirementCompleteWorldMapNode
    /// requirement allows it only for the matching node id and turns the highlight on. Any other
    /// requirement disables it, and no requirement enables it without a highlight. The finger hint
    /// is refreshed afterwards.
    /// </summary>
    void ConfigureBattleButton(string nodeId) {
        var currentReq = tracker.CurrentRequirement.Current;
        bool shouldBeInteractable = true;
        if (currentReq != null) {
            // This compares exact types, so subclasses of the requirement fall into the disabling
            // branch.
            if (currentReq.GetType() == typeof(TutorialRequirementCompleteWorldMapNode)) {
                shouldBeInteractable = ((TutorialRequirementCompleteWorldMapNode)currentReq).NodeId == nodeId;
                battleButtonHighlight.UpdateValue(true);
            }
            else {
                shouldBeInteractable = false;
                battleButtonHighlight.UpdateValue(false);
            }
        }
        else {
            battleButtonHighlight.UpdateValue(false);
        }

        battleButton.interactable = shouldBeInteractable;

        UpdateBattleButtonPointyFinger();
    }

    /// <summary>
    /// Shows the swipe hint only while an unlock-zone beg is active and the action queue is neither
    /// executing nor pending; otherwise any finger or pending build is torn down. The null checks
    /// keep a repeated call from starting a second build.
    /// </summary>
    void UpdateZoneSwipe() {
        var zoneReq = tracker.GetActiveBeg<TutorialBegUnlockWorldMapZone>();
        if (zoneReq != null && !actionQueue.IsExecuting && !actionQueue.HasPending) {
            if (swipePointyFinger == null && waitToBuildSwipe == null) {
                waitToBuildSwipe = StartCoroutine(SetupZoneSwipe());
            }
        }
        else {
            if (swipePointyFinger != null) {
                swipePointyFinger.EndPointyFinger();
                swipePointyFinger = null;
            }
            if (waitToBuildSwipe != null) {
                this.StopCoroutine(waitToBuildSwipe);
                waitToBuildSwipe = null;
            }
        }
    }

    IEnumerator SetupZoneSwipe() {
        // Waits one frame, then re-checks the beg in case it ended meanwhile; the finger spans the
        // right and centre swipe markers, one layer above the canvas.
        yield return null;
        var zoneReq = tracker.GetActiveBeg<TutorialBegUnlockWorldMapZone>();
        if (zoneReq != null) {
            var fingerRoots = new List<RectTransform>() { swipeVisualizationRight, swipeVisualizationCentre };
            swipePointyFinger = pointyFingerFactory.Create(depthHandler.Canvas.worldCamera, fingerRoots, depthHandler.Layer + 1);
        }
        // Cleared even when no finger was made, so a later UpdateZoneSwipe can try again.
        waitToBuildSwipe = null;
    }

    /// <summary>
    /// With the highlight on, a finger is built only when the button is interactable and an
    /// encounter is focused. Otherwise a pending build is cancelled, or, if none is pending, an
    /// existing finger is ended; only one of these happens per call. With the highlight off, both
    /// are cleared.
    /// </summary>
    void UpdateBattleButtonPointyFinger() {
        if (battleButtonHighlight != null && battleButtonHighlight.Current) {
            if (battleButton.interactable && selectedEncounterNode != null) {
                if (pointyFinger == null && waitToBuildPointyFinger == null) {
                    waitToBuildPointyFinger = StartCoroutine(SetupBattleButtonPointyFinger());
                }
            }
            else if (waitToBuildPointyFinger != null) {
                this.StopCoroutine(waitToBuildPointyFinger);
                waitToBuildPointyFinger = null;
            }
            else if (pointyFinger != null) {
                pointyFinger.EndPointyFinger();
                pointyFinger = null;
            }
        }
        else {
            if (pointyFinger != null) {
                pointyFinger.EndPointyFinger();
                pointyFinger = null;
            }
            if (waitToBuildPointyFinger != null) {
                this.StopCoroutine(waitToBuildPointyFinger);
                waitToBuildPointyFinger = null;
            }
        }
        
    }

    IEnumerator SetupBattleButtonPointyFinger() {
        // Polls each frame until animator layer 0 is in ProgressionMapPanelOn and not
        // transitioning, and only then places the finger on the battle button.
        while (!PanelAnimator.GetCurrentAnimatorStateInfo(0).IsName("ProgressionMapPanelOn") || PanelAnimator.IsInTransition(0)) {
            yield return null;
        }
        pointyFinger = pointyFingerFactory.Create(depthHandler.Canvas.worldCamera, battleButton.GetComponent<RectTransform>(),depthHandler.Layer+1);
        waitToBuildPointyFinger = null;
    }

    /// <summary>
    /// Builds one tip page per localized id from gameConstants. The scene's TipComp is detached and
    /// used as the first page, and clones of it are added until there is one page per string. Each
    /// page's child named Text gets its string, and the page is moved to local zero.
    /// </summary>
    void ConfigureTips() {
        var ids = gameConstants.LocalizedTips.LocalizedIDs;
        var localized = new List<string>();
        foreach(var id in ids) {
            localized.Add(localizationHelper.GetLocalizedString(id, LocalizedTextCategory.menu.ToString()));
        }

        TipComp.transform.SetParent(null);

        var portraits = new List<IFinishableRectContent>();
        portraits.Add(new FinishableRectContentByDestruction(TipComp.GetComponent<RectTransform>()));
        while (portraits.Count < localized.Count) {
            var newPortrait = new FinishableRectContentByDestruction(instantiator.InstantiatePrefab(TipComp).GetComponent<RectTransform>());
            portraits.Add(newPortrait);
        }

        for (int i = 0; i < portraits.Count; i++) {
            portraits[i].RectContents.Find("Text").gameObject.GetComponent<TextMeshProUGUI>().text = localized[i];
            portraits[i].RectContents.localPosition = Vector3.zero;
        }

        TipsWindow.Configure(portraits.Select((IFinishableRectContent o) => { return new SequencedInfoWindowContent(o); }), true);
    }

    /// <summary>
    /// Portrait i follows loadout slot i, so the loadout needs at least as many slots as
    /// CharacterPortraits. An empty slot id hides the portrait's grandparent object. A filled slot
    /// gets the character's avatar sprite and a level subscription that keeps its label current.
    /// </summary>
    void ConfigurePortraits() {
        var portraits = inventory.GetCharacterLoadOut();

        for (int i = 0; i < CharacterPortraits.Count; i++) {
            CharacterPortraits[i].parent.parent.gameObject.SetActive(portraits[i].SlottedItem != string.Empty);
            if (portraits[i].SlottedItem != string.Empty) {
                var character = inventory.GetCharacter(portraits[i].SlottedItem);
                spriteFactory.Create(character.Representation.CharacterBase.AvatarResourcePath, CharacterPortraits[i]);
                character.Progress.Level.OnValueChanged += UpdatePortraitLevels;
            }
        }
        UpdatePortraitLevels();
    }

    /// <summary>
    /// Rewrites the level labels of filled slots only; labels of empty slots are left unchanged.
    /// </summary>
    void UpdatePortraitLevels() {
        var portraits = inventory.GetCharacterLoadOut();

        for (int i = 0; i < CharacterPortraits.Count; i++) {
            if (portraits[i].SlottedItem != string.Empty) {
                var character = inventory.GetCharacter(portraits[i].SlottedItem);
                CharacterLevels[i].text = character.Progress.Level.Current.ToString();
            }
        }
    }

    /// <summary>
    /// Removes the tracker handlers and walks the loadout again to drop the level handlers of the
    /// characters slotted now, then ends or cancels both finger hints.
    /// </summary>
    void OnDestroy() {
        tracker.CurrentRequirement.OnValueChanged -= ConfigureBackButton;
        tracker.CurrentRequirement.OnValueChanged -= UpdateZoneSwipe;

        var portraits = inventory.GetCharacterLoadOut();

        for (int i = 0; i < CharacterPortraits.Count; i++) {
            if (portraits[i].SlottedItem != string.Empty) {
                var character = inventory.GetCharacter(portraits[i].SlottedItem);
                character.Progress.Level.OnValueChanged -= UpdatePortraitLevels;
            }
        }

        if (pointyFinger != null) {
            pointyFinger.EndPointyFinger();
            pointyFinger = null;
        }
        if (waitToBuildPointyFinger != null) {
            this.StopCoroutine(waitToBuildPointyFinger);
            waitToBuildPointyFinger = null;
        }

        if (swipePointyFinger != null) {
            swipePointyFinger.EndPointyFinger();
            swipePointyFinger = null;
        }
        if (waitToBuildSwipe != null) {
            this.StopCoroutine(waitToBuildSwipe);
            waitToBuildSwipe = null;
        }
    }

    /// <summary>
    /// Marks the play panel as the one to focus, then starts loading the menu scene.
    /// </summary>
    public void ToMenu() {
        pendingNavigable.SetFocus(playPanel);
        loadManager.TryLoadSceneAsync(sceneDB.Menu.Scene.RuntimePath);
    }

    /// <summary>
    /// First tears down the previous focus: background, preview coroutine, avatar and reward
    /// widgets. It then stores the node, gates the battle button and raises the panel if it is
    /// lowered.
    /// </summary>
    public void FocusOnEncounter(MMMMapNodeEncounter encounterNode) {
        if (areaBG != null) {
            areaBG.ReturnToPool();
            areaBG = null;
        }

        if (PreviewEncounterRoutine != null) {
            StopCoroutine(PreviewEncounterRoutine);
        }

        if (avatar != null) {
            avatar.ReturnToPool();
            avatar = null;
        }

        // Removes from the end, so each Remove finds the last item.
        while (activeRewardComps.Count > 0) {
            var comp = activeRewardComps[activeRewardComps.Count - 1];
            activeRewardComps.Remove(comp);
            comp.ReturnToPool();
        }
        selectedEncounterNode = encounterNode;
        ConfigureBattleButton(encounterNode.EncounterData.Id);

        TryRaiseFocusPanel();

        var singleton = selectedEncounterNode.EncounterData.EnemyInstances.Count == 1;

        // Tabs are all hidden for a single enemy; otherwise tab i shows only when an enemy exists
        // at index i. For example, 3 tabs and 2 enemies show tabs 0 and 1 and hide tab 2.
        for (int i = 0; i < tabs.Count; i++) {
            if (selectedEncounterNode.EncounterData.EnemyInstances.Count <= i || singleton) {
                tabs[i].gameObject.SetActive(false);
            }
            else {
                tabs[i].gameObject.SetActive(true);
            }
        }

        lotteryRewardVisualizer.Configure(selectedEncounterNode.RewardInformation.lotteryReward);

        var currencyRewards = encounterNode.RewardInformation.fixedReward.CurrencyRewards;

        for (int i = 0; i < currencyRewards.Count; i++) {
            var comp = rewardCompFactory.Create(currencyRewards[i], rewardCompHolder);
            activeRewardComps.Add(comp);
        }
        

        // The background sprite is located through the asset retrieval service and shown in
        // areaBGRect.
        var areaBGLocator = new WeakAssetReferenceAvatarLocator(selectedEncounterNode.EncounterData.areaBackgroundSprite,assetRetrieval,true);
        areaBG = spriteFactory.Create(areaBGLocator,areaBGRect);

        // The name comes from the content localization category and is upper-cased.
        NameText.text = localizationHelper.GetLocalizedString(selectedEncounterNode.EncounterData.localizedEncounterID, LocalizedTextCategory.content.ToString()).ToUpper();
        // The preview starts at the first enemy.
        PreviewEncounterRoutine = StartCoroutine(DisplayEncounter(encounterNode.EncounterData, 0));
    }

    /// <summary>
    /// Shows one enemy: marks its tab active, builds a recipe at the encounter's difficulty to read
    /// its star tier and level, publishes the tier, spawns its spine avatar and triggers
    /// ShowCharacterInfo. With more than one enemy it waits five seconds, returns the avatar and
    /// restarts on the next index. An index past the end wraps to 0, so 3 enemies cycle through 0,
    /// 1, 2 and back to 0.
    /// </summary>
    IEnumerator DisplayEncounter(WorldMapNodeEncounterScriptable scriptable, int index) {
        if (index >= scriptable.EnemyInstances.Count) {
            index = 0;
        }

        for (int i = 0; i < tabs.Count; i++) {
            // Only tabs visible in the hierarchy get the Active bool.
            if (tabs[i].gameObject.activeInHierarchy) {
                tabs[i].SetBool("Active", i == index);
            }
        }

        CombatCharacterInstanceTemplateScriptable enemy = scriptable.EnemyInstances[index];

        CombatCharacterInstanceRecipe characterInst = characterRecipeFactory.Create(selectedEncounterNode.EncounterData.DifficultyLevel, enemy);

        tier = characterInst.CharacterRecipe.Progress.StarTier.Current;
        OnTierUpdate(tier);

        LevelText.text = characterInst.CharacterRecipe.Progress.Level.Current.ToString();

        avatar = spineFactory.Create(enemy.CharacterBase.ComplexAssetPath, enemy.CharacterBase.SpineZoomUI, enemy.CharacterBase.SpineOffsetUI, CharacterAvatar);

        PanelAnimator.SetTrigger("ShowCharacterInfo");

        if (scriptable.EnemyInstances.Count > 1) {
            yield return new WaitForSeconds(5f);
            avatar.ReturnToPool();
            // Stored in PreviewEncounterRoutine, so FocusOnEncounter and CloseFocus stop the
            // newest step.
            PreviewEncounterRoutine = StartCoroutine(DisplayEncounter(scriptable, index + 1));

        }
    }

    /// <summary>
    /// Star tier of the enemy last shown by DisplayEncounter; it stays 1 until a preview runs.
    /// </summary>
    public int Current {
        get {
            return tier;
        }
    }

    int tier = 1;

    /// <summary>
    /// Clears the background, preview and avatar and drops the selected node. The battle finger is
    /// then refreshed, and it ends because no node is focused. Lottery rewards are cleared last.
    /// </summary>
    public void CloseFocus(NodeDeselectionReason deselectionReason) {
        if (areaBG != null) {
            areaBG.ReturnToPool();
            areaBG = null;
        }

        if (PreviewEncounterRoutine != null) {
            StopCoroutine(PreviewEncounterRoutine);
            PreviewEncounterRoutine = null;
        }
        selectedEncounterNode = null;

        if (avatar != null) {
            avatar.ReturnToPool();
            avatar = null;
        }

        UpdateBattleButtonPointyFinger();

        //Sometimes we don't want to lower this panel, this allows us to define when.
        if (deselectionReason != NodeDeselectionReason.SelectedNewNode) {
            // With SelectedNewNode the panel stays raised, so the next TryRaiseFocusPanel finds
            // focusPanelRaised set and does nothing.
            TryLowerFocusPanel();
        }

        lotteryRewardVisualizer.Clear();
    }

    /// <summary>
    /// Does nothing when no node is focused; otherwise it hands the node, its parent zone and the
    /// galaxy progress to the encounter handler before loading the battle scene.
    /// </summary>
    public void ToBattle() {
        if (selectedEncounterNode != null) {
            var zone = mapStructureProvider.GetZone(selectedEncounterNode.ParentZoneId);
            encounterHandler.SetupEncounter(selectedEncounterNode, zone, galaxyProgress);

            loadManager.TryLoadSceneAsync(sceneDB.Battle.Scene.RuntimePath);
        }
    }

    void TryRaiseFocusPanel() {
        if (!focusPanelRaised) {
            PanelAnimator.SetBool("Focus", true); //Raise focusPanel
            DispatcherFocusPanelIn.Dispatch();
            focusPanelRaised = true;
        }
    }

    void TryLowerFocusPanel() {
        if (focusPanelRaised) {
            PanelAnimator.SetBool("Focus", false);
            DispatcherFocusPanelOut.Dispatch();
            focusPanelRaised = false;
        }
    }
}
