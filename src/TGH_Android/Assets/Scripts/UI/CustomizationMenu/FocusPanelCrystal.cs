/*
 * Shows a crystal's state in a focus panel. When its remaining time is zero it shows the open
 * component; otherwise it shows a premium-currency button to open it early. It also lists up to
 * three top drop chances, with a pity bonus on the 5-star row. Crystal_onChange and
 * RewardVideoButtonUpdate are both subscribed to the crystal's onChange. A rewarded video button
 * appears when the crystal's timer is skippable, the remaining time lies in (0, 7200] and a video
 * is available. Paying or watching the video both rebuild the focus comp, open the crystal and
 * report the transaction. The Factory warms the pool with one panel when it is built.
 */
using System;
using System.Collections.Generic;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util;
using DALRARA.SwitchBlade.Util.Promise;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class FocusPanelCrystal : FocusPanel {
    public GameObject CrystalChanceComp;
    public GameObject OpenComp;

    public Button rewardVideoButton;

    private SelectableCrystalWrapper crystal;

    /// <summary>
    /// Entry 0 is the CrystalChanceComp template itself, added in Initialized. Further entries are
    /// clones placed under the same parent.
    /// </summary>
    private List<GameObject> currentChanceComps = new List<GameObject>();

    [SwitchBladeInject]
    private ConfirmableCurrencyPurchaseButton.Factory confirmButtonFactory;

    private ConfirmableCurrencyPurchaseButton confirmButton;

    [SerializeField]
    public RectTransform PurchaseOpenButtonSlot;

    [SwitchBladeInject]
    private GameHud HUD;

    [SwitchBladeInject]
    private Inventory inventory;

    [SwitchBladeInject]
    private IInstantiator instantiator;

    [SwitchBladeInject]
    private GameConstantsScriptable gameConstants;

    [SwitchBladeInject]
    private MMMWaterfallAdManager torradorAdManager;

    [SwitchBladeInject]
    private AudioPlayer audioPlayer;

    [SwitchBladeInject]
    private EconTransactionFactory econTransactionFactory;

    [SwitchBladeInject]
    IEconTransactionAnalyticsReporter econTransactionAnalyticsReporter;

    public AudioClip crystalReadyClip;

    private PoolingService pool;

    /// <summary>
    /// Runs once per instance, so the video listener is added only once, however often the panel is
    /// reconfigured. The Canvas component is removed at once.
    /// </summary>
    protected override void Initialized() {
        base.Initialized();

        rewardVideoButton.gameObject.SetActive(false);

        currentChanceComps.Add(CrystalChanceComp);
        DestroyImmediate(gameObject.GetComponent<Canvas>());

        rewardVideoButton.onClick.AddListener(ViewedRewardVideo);
    }

    public override void ConfigurePanel(ISelectableElement withElement) {
        if (crystal != null) {
            crystal.onChange -= Crystal_onChange;
            crystal.onChange -= RewardVideoButtonUpdate;
            rewardVideoButton.gameObject.SetActive(false);
        }
        Initialize();
        // Crystal_onChange only creates a purchase button when none exists. Returning the old one
        // here makes the new button bind to the new crystal's price.
        if (confirmButton != null) {
            confirmButton.ReturnToPool();
            confirmButton = null;
        }

        crystal = withElement as SelectableCrystalWrapper;
        crystal.onChange += Crystal_onChange;
        crystal.onChange += RewardVideoButtonUpdate;

        torradorAdManager.PreloadPlacement("open_crystal_reward_video");

        // Example: a remaining time of 7200 shows the button, while 7201 or 0 hide it. The ad
        // placement must also report a video as available.
        if(crystal.CrystalInstance.CrystalBase.IsTimerSkippable
            && crystal.GetRemainingTime() > 0
            && crystal.GetRemainingTime() <= 7200f
            && torradorAdManager.RewardedVideoIsAvailable("open_crystal_reward_video")) {
            rewardVideoButton.gameObject.SetActive(true);
        }
        Crystal_onChange();

        var chance = crystal.GetTopCrystalChances(3);

        // Adds rows until there is one per chance, capped at three rows.
        while(currentChanceComps.Count < chance.Count && currentChanceComps.Count < 3) {
            currentChanceComps.Add(instantiator.InstantiatePrefab(CrystalChanceComp, CrystalChanceComp.transform.parent));
        }

        // Removes surplus rows from the end. Example: with 3 rows and 2 chances, the last row is
        // destroyed.
        while(currentChanceComps.Count > chance.Count) {
            var target = currentChanceComps[currentChanceComps.Count - 1];
            currentChanceComps.Remove(target);
            target.GameplayDestroy();
        }

        for (int i = 0; i < Mathf.Min(chance.Count, 3); i++) {
            var textComp = currentChanceComps[i].transform.Find("Text").GetComponent<TextMeshProUGUI>();
            var chanceComp = chance[i];
            textComp.text = chanceComp.StarTier.ToString();
            // Example: a chance of 0.254 becomes 25.4, which rounds to 25 and shows as "25%".
            currentChanceComps[i].transform.Find("PercentChange").GetComponent<TextMeshProUGUI>().text = Mathf.RoundToInt(chance[i].Chance * 100).ToString() + "%";
            // The pity adjustment is floored, so 2.7 shows as "+2%". It appears only on a 5-star
            // row, when the floored value is nonzero and the crystal base resets its drop-rate
            // modifier.
            var pityDropAdje = Mathf.FloorToInt(crystal.TopTierDropRateAdjustment());

            var topRateAdjustDisplay = currentChanceComps[i].transform.Find("AdditionalChance").gameObject;

            if (chance[i].StarTier == 5
                && pityDropAdje != 0
                && crystal.CrystalInstance.CrystalBase.WillResetDropRateModifier) {
                topRateAdjustDisplay.SetActive(true);
                topRateAdjustDisplay.GetComponent<TextMeshProUGUI>().text = "+" + pityDropAdje.ToString() + "%";
            } else {
                topRateAdjustDisplay.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Re-checks the same visibility condition used in ConfigurePanel each time the crystal
    /// changes.
    /// </summary>
    private void RewardVideoButtonUpdate() {
        if (crystal.CrystalInstance.CrystalBase.IsTimerSkippable
            && crystal.GetRemainingTime() > 0
            && crystal.GetRemainingTime() <= 7200f
            && torradorAdManager.RewardedVideoIsAvailable("open_crystal_reward_video")) {
            rewardVideoButton.gameObject.SetActive(true);
        } else {
            rewardVideoButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// One transaction is created before the video plays, so the success path and the failure path
    /// both report against it. Either outcome hides the button.
    /// </summary>
    private void ViewedRewardVideo() {
        IPromise resultPromise = torradorAdManager.DisplayPlacement("open_crystal_reward_video");
        EconTransaction transaction = econTransactionFactory.Create();
        resultPromise
            .Done(() => {
                Snitch.Log("FocusPanelCrystal: ViewedRewardVideo: Video done");
                rewardVideoButton.gameObject.SetActive(false);

                CurrentFocusComp.RebuildPanelDuringUnlockSequence(crystal);
                crystal.OpenCrystal(CurrentFocusComp.SelectionPanel, transaction);
                econTransactionAnalyticsReporter.ReportCrystalOpenTransaction(transaction, Mathf.FloorToInt(crystal.GetRemainingTime()));
            }
            ).Fail((Exception e) => {
                Snitch.Log("FocusPanelCrystal: ViewedRewardVideo: Video Failed: " + e.Message);
                rewardVideoButton.gameObject.SetActive(false);
                econTransactionAnalyticsReporter.ReportRewardedAdTransaction(transaction, "open_crystal_reward_video", false);
            });
    }

    /// <summary>
    /// At zero remaining time, the purchase button is returned and the open component is shown.
    /// Otherwise the open component is hidden and a purchase button is created if there is none.
    /// </summary>
    private void Crystal_onChange() {

        if (crystal.GetRemainingTime() == 0) {
            if (confirmButton != null) {
                confirmButton.ReturnToPool();
                confirmButton = null;
            }
            // The ready clip plays only when the open component is not yet active, so it sounds
            // once on the transition and not on every later change.
            if(!OpenComp.activeSelf) {
                audioPlayer.PlayClip(crystalReadyClip, AudioMixerGroup.Menu);
            }
            OpenComp.SetActive(true);
        } else {
            OpenComp.SetActive(false);
            if (confirmButton == null) {
                // The button text is the crystal's price wrapped in the PremiumCurrency style,
                // with an empty string as the default.
                var confirmButtonConfig = new ConfirmableCurrencyPurchaseButton.Config() {
                    ObservableText = new ObservableConverterWithDefault<string, int>(string.Empty, a => $"<style=\"PremiumCurrency\">{a}</style>", crystal.Price),
                    ExecuteOnAttempt = VerifyCrystalCanBeOpened,
                    ExecuteOnConfirm = PurchaseOpenCrystal
                };
                confirmButton = confirmButtonFactory.Create(confirmButtonConfig, PurchaseOpenButtonSlot);
            }
        }
    }

    /// <summary>
    /// Runs when a purchase is attempted. If the price exceeds the premium balance, it shows the
    /// insufficient-currency notice and blocks the attempt.
    /// </summary>
    private bool VerifyCrystalCanBeOpened() {
        var currType = CurrencyType.PremiumCurrency;
        if (crystal.Price.Current > inventory.GetCurrency(currType)) {
            HUD.InsufficientCurrency(currType);
            return false;
        }
        return true;
    }

    /// <summary>
    /// On confirm, it withdraws the price under a new transaction, rebuilds the focus comp, opens
    /// the crystal and reports the open with the floored remaining time.
    /// </summary>
    private ConfirmResult PurchaseOpenCrystal() {
        var currType = CurrencyType.PremiumCurrency;
        // The balance is checked again at confirm time, separately from the check made on attempt.
        if (crystal.Price.Current > inventory.GetCurrency(currType)) {
            HUD.InsufficientCurrency(currType);
            return new ConfirmResult(false);
        }

        EconTransaction transaction = econTransactionFactory.Create();
        inventory.WithdrawCurrency(transaction, CurrencyType.PremiumCurrency, crystal.Price.Current);
        CurrentFocusComp.RebuildPanelDuringUnlockSequence(crystal);
        crystal.OpenCrystal(CurrentFocusComp.SelectionPanel, transaction);
        econTransactionAnalyticsReporter.ReportCrystalOpenTransaction(transaction, Mathf.FloorToInt(crystal.GetRemainingTime()));

        return new ConfirmResult(true);
    }

    /// <summary>
    /// Returns the purchase button and unsubscribes both handlers before releasing the panel to the
    /// pool. The video click listener from Initialized stays in place for reuse.
    /// </summary>
    public override void ReturnToPool() {
        base.ReturnToPool();
        if (confirmButton != null) {
            confirmButton.ReturnToPool();
            confirmButton = null;
        }
        crystal.onChange -= Crystal_onChange;
        crystal.onChange -= RewardVideoButtonUpdate;
        pool.Release(this);
    }

    public class Factory : IFactory<FocusComp, SelectableCrystalWrapper, FocusPanelCrystal> {
        private IInstantiator instantiator;
        private PoolingService pool;
        private Transform poolRoot;

        public Factory(PoolingService pool, IInstantiator instantiator,
            [TORRADORRoot("PoolGameplay_UI_Browser")] Transform poolRoot) {
            this.pool = pool;
            this.instantiator = instantiator;
            this.poolRoot = poolRoot;
            // Creates one panel up front, so the first Claim can take an existing instance.
            pool.Warm(Instantiate, 1);
        }

        public FocusPanelCrystal Instantiate() {
            var newFocus = instantiator.InstantiatePrefabResourceForComponent<FocusPanelCrystal>("Prefabs/UI/FocusPanelCrystal");
            newFocus.pool = pool;
            return newFocus;
        }

        public FocusPanelCrystal Create(FocusComp focusComp, SelectableCrystalWrapper param) {

            var panel = pool.Claim(Instantiate, poolRoot, Vector3.zero);
            panel.transform.SetParent(null, false);

            panel.RightSide.SetParent(focusComp.SecondaryFocusAreaRight, false);
            panel.RightSide.SetSiblingIndex(0);
            panel.RightSide.localScale = Vector3.one;

            panel.LeftSide.SetParent(focusComp.SecondaryFocusAreaLeft, false);
            panel.LeftSide.SetSiblingIndex(0);
            panel.LeftSide.localScale = Vector3.one;

            panel.CurrentFocusComp = focusComp;
            panel.ConfigurePanel(param);

            return panel;
        }
    }
}
