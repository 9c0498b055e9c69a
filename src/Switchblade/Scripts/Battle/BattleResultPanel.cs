/*
 * End-of-battle panel that shows a victory or defeat title, coin rewards, per-character XP bars
 * and an optional rewarded-video offer. The Factory instantiates the prefab and calls Configure.
 * Configure sizes the coin components to the reward list, requests one currency display lens per
 * reward from GameHud, spawns the avatar and configures an XP visualizer per character found in
 * the inventory. ResolveResult runs DoResolveResultAnimation once, which consumes currencyLenses
 * alongside coin animations, plays the XP bars, fades the overlay and calls TapPanel.
 * ViewedRewardVideo grants the rewards again after the ad, doubles the shown amounts and rebuilds
 * rewardComps and currencyLenses, which both paths share.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util;
using TMPro;
using DALRARA.SwitchBlade.Util.Lenses;
using DALRARA.SwitchBlade.Util.Promise;
using Zenject;
using DALRARA.SwitchBlade.AnalyticsService;


public class BattleResultPanel : SequencePanel
{
    /// <summary>
    /// The same placement name is used for the availability check, display, preload and analytics
    /// parameters.
    /// </summary>
    private static string adPlacementName = "battle_end_win_reward_video";

    #region Properties

    [Space(10)]
    [Header("Battle Result Components")]
    public ExpVisualizerComp ExpVisualizerTemplate;
    /// <summary>
    /// Index 0 is the scene template itself; further entries are clones parented next to it.
    /// </summary>
    List<ExpVisualizerComp> activeVisualizers;

    public TextMeshProUGUI ResultText;
    public RectTransform BGArea;

    public Image Overlay;

    /// <summary>
    /// Starts with the template (added in Initialized) and is trimmed or cloned until it has
    /// exactly one component per coin reward.
    /// </summary>
    private List<CoinRewardCurrencyComp> rewardComps = new List<CoinRewardCurrencyComp>();
    [SerializeField]
    private CoinRewardCurrencyComp coinRewardCompTemplate;

    [SerializeField]
    private float waitBetweenCoinAnimations = 0.5f;

    public RectTransform SpineAvatarArea;

    public AnimationSpeedSequencePanelConfig LensConfig;

    #endregion

    #region Injected

    [SwitchBladeInject]
    private TeamFacade teamFacade;
    [SwitchBladeInject]
    private Inventory inventory;
    [SwitchBladeInject]
    private FillableSlotAvatarSpine.Factory spineFactory;
    [SwitchBladeInject]
    private FillableSlotAvatarSprite.Factory spriteFactory;
    [SwitchBladeInject]
    private Zenject.IInstantiator instantiator;
    [SwitchBladeInject]
    private GameHud gameHud;
    [SwitchBladeInject]
    private MMMLocalizationHelper localizationHelper;
    [SwitchBladeInject]
    private MMMWaterfallAdManager mmmAdManager;
    [SwitchBladeInject]
    private AnalyticsEventFactory analyticsEventFactory;
    [SwitchBladeInject]
    private TutorialTracker tutorialTracker;

    [SwitchBladeInject]
    private EconTransactionFactory econTransactionFactory;
    [SwitchBladeInject]
    private IEconTransactionAnalyticsReporter econTransactionAnalyticsReporter;

    /// <summary>
    /// Lenses are inserted at the front, so this list is in reverse reward order; the index math in
    /// DoResolveResultAnimation depends on that.
    /// </summary>
    private List<Lens> currencyLenses;
    private CollectedRewards collectedRewards;

    #endregion

    #region Other Member Variables

    public BattleResultPanelInfo VictoryInfo;
    public BattleResultPanelInfo DefeatInfo;

    public Button rewardVideoButton;

    private bool isVictory;

    #endregion

    /// <summary>
    /// Both templates are registered as the first entries so they count toward the sizes Configure
    /// matches.
    /// </summary>
    protected override void Initialized()
    {
        base.Initialized();

        activeVisualizers = new List<ExpVisualizerComp>();
        activeVisualizers.Add(ExpVisualizerTemplate);

        MainPanelMargins.padding.top = Mathf.RoundToInt(UserInterfaceConstants.GameHUDTopMargin) - 100; // modified to account for barbarian memory bug - Admayhem-5946
        rewardVideoButton.onClick.AddListener(ViewedRewardVideo);

        // Kept hidden until ResolveResult is called after the animation has already started.
        LensConfig.gameObject.SetActive(false);

        rewardComps.Add(coinRewardCompTemplate);
    }

    public void Configure(bool isVictory, CollectedRewards collectedRewards)
    {
        // Initialize runs first because the Factory calls Configure right after instantiation.
        Initialize();

        this.collectedRewards = collectedRewards;

        this.isVictory = isVictory;
        // The button shows only for a victory with the tutorial complete and an ad available;
        // interactable is reset because ViewedRewardVideo and ResolveResult turn it off.
        rewardVideoButton.gameObject.SetActive(isVictory && tutorialTracker.IsComplete.Current && mmmAdManager.RewardedVideoIsAvailable(adPlacementName));
        rewardVideoButton.interactable = true;
        // The overlay starts fully transparent; the resolve animation fades it up to 0.8 alpha.
        Overlay.color = new Color(0, 0, 0, 0);
        if (isVictory)
        {
            SetupFromInfo(VictoryInfo);
        }
        else
        {
            SetupFromInfo(DefeatInfo);
        }

        var CoinRewardsList = collectedRewards.collectedCurrencyReward;

        // Shrinks, then grows, so the counts match. For example, with 1 component and 3 rewards,
        // two clones are added under the template's parent.
        while (rewardComps.Count > CoinRewardsList.Count)
        {
            var last = rewardComps[rewardComps.Count - 1];

            rewardComps.Remove(last);
            last.gameObject.GameplayDestroy();
        }

        while (rewardComps.Count < CoinRewardsList.Count)
        {
            var newVis = instantiator.InstantiatePrefabForComponent<CoinRewardCurrencyComp>(coinRewardCompTemplate, coinRewardCompTemplate.transform.parent);
            rewardComps.Add(newVis);
        }

        currencyLenses = new List<Lens>();
        for (int i = 0; i < CoinRewardsList.Count; i++)
        {
            rewardComps[i].Configure(CoinRewardsList[i]);
            // Insert(0, ...) reverses the order: rewards [A, B, C] give lenses [C, B, A], so the
            // last lens belongs to reward A.
            currencyLenses.Insert(0, (Lens)gameHud.RequestCurrencyDisplayLens(1, CoinRewardsList[i].Amount, CoinRewardsList[i].Type, true));
        }

        var combatCharacters = teamFacade.CombatTeam.GetAllCombatCharacters();

        var charRepresentation = teamFacade.CombatTeam.CurrentCombatCharacter.Representation;

        var charBase = charRepresentation.CharacterBase;
        // Only the current combat character gets an avatar, placed in SpineAvatarArea.
        spineFactory.Create(charBase.SpineResourcePath, charBase.SpineZoomUI, charBase.SpineOffsetUI, SpineAvatarArea);

        // visualizerIndex advances only for characters found in the inventory, so visualizers fill
        // in order with no gaps; a character with no XP entry gets 0 from TryGetValue.
        int visualizerIndex = 0;
        foreach (var combatChar in combatCharacters)
        {
            var invChar = inventory.GetCharacter(combatChar.InstanceID);
            if (invChar != null)
            {
                if (activeVisualizers.Count <= visualizerIndex)
                {
                    activeVisualizers.Add(instantiator.InstantiatePrefabForComponent<ExpVisualizerComp>(ExpVisualizerTemplate, ExpVisualizerTemplate.transform.parent));
                }

                int playerExpToAdd = 0;
                collectedRewards.collectedXpRewards.TryGetValue(combatChar.InstanceID, out playerExpToAdd);
                activeVisualizers[visualizerIndex].Configure(invChar, playerExpToAdd);

                visualizerIndex++;
            }
        }
    }

    /// <summary>
    /// Records whether the player accepted the ad as the adUserAction parameter, with the placement
    /// name as adID.
    /// </summary>
    public void RewardedAdDecision(bool accepted)
    {
        IAnalyticsEvent bannerEvent = analyticsEventFactory.Create("rewardedVideoAd");
        bannerEvent.SetParam("adID", adPlacementName);
        bannerEvent.SetParam("adUserAction", accepted);
    }

    private void ViewedRewardVideo()
    {
        IPromise promise = mmmAdManager.DisplayPlacement(adPlacementName);
        EconTransaction econTransaction = econTransactionFactory.Create();
        // Only the Fail handler sets this to false; the Always block passes it to the transaction
        // analytics report.
        bool videoPlayedSuccessfully = true;
        promise.Fail(delegate(System.Exception e)
        {
            Snitch.Log("BattleResultPanel: ViewedRewardVideo: Video Failed: " + e.Message);
            videoPlayedSuccessfully = false;
        }).Always(() =>
        {
            // Always runs after either success or failure, so the rewards below are granted in
            // both cases.
            RewardedAdDecision(true);
            AdAccepted = true;
            mmmAdManager.PreloadPlacement(adPlacementName);
            Snitch.Log("BattleResultPanel: ViewedRewardVideo: Promise done");
            rewardVideoButton.interactable = false;
            var combatCharacters = teamFacade.CombatTeam.GetAllCombatCharacters();

            int visualizerIndex = 0;
            foreach (var combatChar in combatCharacters)
            {
                var invChar = inventory.GetCharacter(combatChar.InstanceID);
                if (invChar != null)
                {
                    int playerExpToGive = 0;
                    collectedRewards.collectedXpRewards.TryGetValue(combatChar.InstanceID, out playerExpToGive);
                    inventory.GiveCharacterXP(econTransaction, combatChar.InstanceID, playerExpToGive);
                    // The base amount is given and the doubled value is only displayed: 50
                    // collected XP deposits 50 more and the bar shows 100.
                    playerExpToGive *= 2;
                    activeVisualizers[visualizerIndex].Configure(invChar, playerExpToGive);

                    visualizerIndex++;
                }
            }

            foreach (Currency currency in collectedRewards.collectedCurrencyReward)
            {
                inventory.DepositCurrency(econTransaction, currency.Type, currency.Amount);
                // Deposits the original amount, then doubles Amount in place on the shared
                // collectedRewards, so 30 coins deposits 30 and the list now reads 60.
                currency.Amount = currency.Amount * 2;
            }
            econTransactionAnalyticsReporter.ReportRewardedAdTransaction(econTransaction, adPlacementName, videoPlayedSuccessfully);
            // Doubling does not change the number of rewards, so these resize loops leave the
            // count unchanged when the list has not changed since Configure.
            var CoinRewardsList = collectedRewards.collectedCurrencyReward;
            while (rewardComps.Count > CoinRewardsList.Count)
            {
                var last = rewardComps[rewardComps.Count - 1];

                rewardComps.Remove(last);
                last.gameObject.GameplayDestroy();
            }

            while (rewardComps.Count < CoinRewardsList.Count)
            {
                var newVis = instantiator.InstantiatePrefabForComponent<CoinRewardCurrencyComp>(coinRewardCompTemplate, coinRewardCompTemplate.transform.parent);
                rewardComps.Add(newVis);
            }
            // Old lenses are finished, last first, before new ones are requested with the doubled
            // amounts; the rebuilt list keeps the reversed order.
            while (currencyLenses.Count > 0)
            {
                int last = currencyLenses.Count - 1;
                var tempLens = currencyLenses[last];
                tempLens.Finish();
                currencyLenses.RemoveAt(last);
            }
            for (int i = 0; i < CoinRewardsList.Count; i++)
            {
                rewardComps[i].Configure(CoinRewardsList[i]);
                currencyLenses.Insert(0, (Lens)gameHud.RequestCurrencyDisplayLens(1, CoinRewardsList[i].Amount, CoinRewardsList[i].Type, true));
            }
        });
    }

    /// <summary>
    /// The first call starts the animation and later calls only show LensConfig; the button is
    /// disabled either way.
    /// </summary>
    public void ResolveResult()
    {
        rewardVideoButton.interactable = false;
        if (!hasResolved)
        {
            hasResolved = true;
            StartCoroutine(DoResolveResultAnimation(currencyLenses));
        }
        else
        {
            LensConfig.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Receives the same list object as the field, which this coroutine empties.
    /// </summary>
    private IEnumerator DoResolveResultAnimation(List<Lens> currencyLenses)
    {
        IPromise finalAnimation = null;
        float speed = UserInterfaceConstants.CurrencyAnimationSpeed;
        while (currencyLenses.Count > 0)
        {
            var timer = 0.0f;
            // The lens at index last belongs to reward rewardComps.Count - 1 - last: with 3
            // rewards last goes 2, 1, 0, so rewards 0, 1, 2 animate in order and only the final
            // animation's promise is kept.
            int last = currencyLenses.Count - 1;
            Lens tempLens = currencyLenses[last];
            tempLens.Finish();
            currencyLenses.RemoveAt(last);
            if (currencyLenses.Count == 0)
            {
                finalAnimation = rewardComps[rewardComps.Count - 1 - last].StartCoinAnimation(speed);
            }
            else
            {
                rewardComps[rewardComps.Count - 1 - last].StartCoinAnimation(speed);
            }
            // The gap is scaled by speedMultiplier: 0.5 s at a multiplier of 2 takes about 0.25 s.
            while (timer < waitBetweenCoinAnimations)
            {
                timer += Time.deltaTime * speedMultiplier;
                yield return null;
            }
        }
        while (finalAnimation != null && !finalAnimation.IsResolved())
        {
            yield return null;
        }

        // Starts each XP animation in order with a scaled 0.25 s gap between starts and no gap
        // after the last, then waits for all of them.
        List<IPromise> xpAnimationPromises = new List<IPromise>();
        while (xpAnimationPromises.Count < activeVisualizers.Count)
        {
            xpAnimationPromises.Add(activeVisualizers[xpAnimationPromises.Count].StartAnimation());
            if (xpAnimationPromises.Count != activeVisualizers.Count)
            {
                var timer = 0.25f;
                while (timer > 0)
                {
                    timer -= Time.deltaTime * speedMultiplier;
                    yield return null;
                }
            }
        }
        while (!PromisesResolved(xpAnimationPromises))
        {
            yield return null;
        }

        // A 2 s hold on unscaled time, cut short after one frame whenever speedMultiplier is above
        // 1.
        float delay = 2;

        while (delay > 0)
        {
            delay -= Time.deltaTime;
            if (speedMultiplier > 1)
            {
                delay = 0;
            }
            yield return null;
        }

        float alphaPercent = 0;
        // Alpha rises by deltaTime × speed × multiplier and is clamped, so the loop ends at
        // exactly 0.8.
        while (alphaPercent < 0.8f)
        {
            alphaPercent = Mathf.Clamp(alphaPercent + Time.deltaTime * speed * speedMultiplier, 0, 0.8f);
            Overlay.color = new Color(0, 0, 0, alphaPercent);
            yield return null;
        }

        // A declined ad decision is reported only when no video was watched.
        if (!AdAccepted)
        {
            RewardedAdDecision(false);
        }

        TapPanel();
    }

    /// <summary>
    /// Returns true for an empty list.
    /// </summary>
    private bool PromisesResolved(List<IPromise> promises)
    {
        bool resolved = true;
        foreach (IPromise promise in promises)
        {
            resolved = resolved && promise.IsResolved();
        }
        return resolved;
    }

    /// <summary>
    /// The title is localized from the menu category and uppercased, with a vertical gradient from
    /// the top colour to the bottom colour.
    /// </summary>
    private void SetupFromInfo(BattleResultPanelInfo info)
    {
        ResultText.text = localizationHelper.GetLocalizedString(info.PanelTitleLocalizedID, LocalizedTextCategory.menu.ToString()).ToUpper();
        ResultText.colorGradient = new VertexGradient(info.PanelTitleColourTop, info.PanelTitleColourTop, info.PanelTitleColourBottom, info.PanelTitleColourBottom);
        spriteFactory.Create(info.BackgroundAssetPath, BGArea, false);
    }

    /// <summary>
    /// hasResolved makes ResolveResult start the animation only once; AdAccepted is set when the
    /// video flow completes.
    /// </summary>
    private bool hasResolved;
    private bool AdAccepted;

    /// <summary>
    /// Loads the panel prefab from Resources, then configures it before returning it as an
    /// ISequencePanel.
    /// </summary>
    public class Factory : Zenject.IFactory<bool, CollectedRewards, ISequencePanel>
    {
        #region Injected

        [SwitchBladeInject]
        private Zenject.IInstantiator instantiator;

        #endregion

        public ISequencePanel Create(bool isVictory, CollectedRewards collectedRewards)
        {
            //create the panel.
            BattleResultPanel panel = instantiator.InstantiatePrefabResourceForComponent<BattleResultPanel>("Prefabs/UI/BattleResultPanel");

            panel.Configure(isVictory, collectedRewards);

            return panel;
        }
    }

    /// <summary>
    /// Base cleanup runs first, then the whole panel object is destroyed.
    /// </summary>
    public override void CleanPanel()
    {
        base.CleanPanel();

        gameObject.GameplayDestroy();
    }
}
