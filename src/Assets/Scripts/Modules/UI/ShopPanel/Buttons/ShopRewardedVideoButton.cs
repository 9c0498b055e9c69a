/*
 * Provides a pooled shop button that plays the "store_reward_video" ad placement and then runs a
 * reward action supplied by the caller. The DarkenMask CanvasGroup holds its availability: alpha 1
 * with raycasts blocked means dark and not clickable, and alpha 0 means clickable. Configure sets
 * the starting state and subscribes to two AdTimerManager events. TimeChanged refreshes the
 * countdown text, and VideoAdRewardClaimable fades the mask out when the matching cooldown ends. A
 * click shows the ad, darkens the button, runs the action and only then resets the cooldown.
 * CleanButton, reached through Finish, removes both subscriptions before the instance is pooled.
 */
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DALRARA.SwitchBlade.Util.Promise;
using TMPro;
using System;
using UnityEngine.Analytics;
using RenroRiaServerConstants;
using Zenject;


public class ShopRewardedVideoButton : SwitchBladeInitializableBehaviour, IShopPurchasableButton
{
    /// <summary>
    /// CooldownType chooses which AdTimerManager cooldown the button follows. The cooldown reset
    /// waits until the promise from PostVideoAction settles.
    /// </summary>
    public class Config
    {
        public string LocalizedName;

        public string LocalizedDescription;

        public IAvatarLocator AvatarLocator;

        public VideoAdCooldownType CooldownType;

        public Func<IPromise> PostVideoAction;
    }

    public class Factory
    {
        private IInstantiator instantiator;
        private PoolingService pool;
        private Transform poolRoot;
        private ShopRewardedVideoButton rewardedVideoButton;

        /// <summary>
        /// The pool key is the prefab's PoolId string, passed as is, and 5 instances are warmed.
        /// </summary>
        public Factory(IInstantiator instantiator, PoolingService pool, Transform poolRoot)
        {
            rewardedVideoButton = Resources.Load<ShopPanelFlow>("Prefabs/UI/ShopPanelFlow").ShopRewardedVideoButton;
            this.instantiator = instantiator;
            this.pool = pool;
            this.poolRoot = poolRoot;
            this.pool.Warm<ShopRewardedVideoButton>(Instantiate, 5, rewardedVideoButton.PoolId);
        }

        public ShopRewardedVideoButton Create(Config config, ShopPanelFlow shopPanel)
        {
            ShopRewardedVideoButton newButton = pool.Claim<ShopRewardedVideoButton>(Instantiate, poolRoot, Vector3.zero, rewardedVideoButton.PoolId);
            newButton.shopPanel = shopPanel;
            newButton.Configure(config, 0f);

            return newButton;
        }

        private ShopRewardedVideoButton Instantiate()
        {
            ShopRewardedVideoButton make = instantiator.InstantiatePrefabForComponent<ShopRewardedVideoButton>(rewardedVideoButton);
            make.CleanButton();
            return make;
        }
    }

    public string PoolId;

    public RectTransform AvatarSlot;
    public TextMeshProUGUI TitleText;
    public TextMeshProUGUI DescriptionText;

    public TextMeshProUGUI RemainingTime;

    public TextMeshProUGUI PreTimerText;
    public TextMeshProUGUI DuringTimerText;
    public TextMeshProUGUI UnavailableText;

    public RectTransform DarkenMask;

    public Button Button;

    public Animator Animator;

    [SwitchBladeInject]
    private PoolingService pool;

    [SwitchBladeInject]
    private FillableSlotAvatarSprite.Factory avatarFactory;

    private IFillableSlotAvatar slotAvatar;

    [SwitchBladeInject]
    private AdTimerManager adTimerManager;

    [SwitchBladeInject]
    private MMMWaterfallAdManager mmmAdManager;

    private ShopPanelFlow shopPanel;
    private Func<IPromise> postVideoAction;
    private IPromise postVideoActionPromise;
    /// <summary>
    /// Stays true from the click until the ad fails or the post-video action settles, and blocks
    /// VideoRewardReady from fading the mask during that time.
    /// </summary>
    private bool isVideoRewardPlaying;
    private VideoAdCooldownType cooldownType;

    public RectTransform RectTransform
    {
        get
        {
            return GetComponent<RectTransform>();
        }
    }

    /// <summary>
    /// Events are added on every call and removed only in CleanButton, so each Configure needs a
    /// Finish before the next one. The button starts clickable only if it is active, its cooldown
    /// has ended and the placement is available. In any other case it starts dark with the
    /// during-timer text shown.
    /// </summary>
    public void Configure(Config config, float withDelay = 0f)
    {
        slotAvatar = avatarFactory.Create(config.AvatarLocator, AvatarSlot);

        TitleText.text = config.LocalizedName;
        DescriptionText.text = config.LocalizedDescription;
        cooldownType = config.CooldownType;
        RemainingTime.text = string.Empty;

        adTimerManager.TimeChanged += UpdateRemainingTime;
        adTimerManager.VideoAdRewardClaimable += VideoRewardReady;

        Button.onClick.AddListener(OnClick);
        postVideoAction = config.PostVideoAction;

        UnavailableText.enabled = false;
        PreTimerText.enabled = true;

        var mask = DarkenMask.GetComponent<CanvasGroup>();
        if (isActiveAndEnabled && adTimerManager.IsVideoRewardReady(cooldownType) && mmmAdManager.PlacementAvailable("store_reward_video"))
        {
            mask.alpha = 0;
            mask.blocksRaycasts = false;
            DuringTimerText.enabled = false;
        }
        else
        {
            mask.alpha = 1;
            mask.blocksRaycasts = true;
            DuringTimerText.enabled = true;
        }
    }

    /// <summary>
    /// UTCnow is not read; the text comes from AdTimerManager for this button's cooldown. A type
    /// outside the three cases leaves the text unchanged.
    /// </summary>
    public void UpdateRemainingTime(DateTime UTCnow)
    {
        switch (cooldownType)
        {
            case VideoAdCooldownType.CoinRewardCooldown:
                RemainingTime.text = adTimerManager.VideoAdRewardCooldownRemaining(VideoAdCooldownType.CoinRewardCooldown);
                break;
            case VideoAdCooldownType.SpaceBucksRewardCooldown:
                RemainingTime.text = adTimerManager.VideoAdRewardCooldownRemaining(VideoAdCooldownType.SpaceBucksRewardCooldown);
                break;
            case VideoAdCooldownType.CrystalRewardCooldown:
                RemainingTime.text = adTimerManager.VideoAdRewardCooldownRemaining(VideoAdCooldownType.CrystalRewardCooldown);
                break;
        }
    }

    /// <summary>
    /// Every button receives every cooldown type's event, so each one checks the type and its own
    /// active state. With the placement available, the fade starts only when no video is playing
    /// and the mask is fully dark. A button that is already lit or mid-fade, with alpha below 1, is
    /// therefore not faded again. Without the placement, the button is darkened and shows the
    /// unavailable text.
    /// </summary>
    private void VideoRewardReady(VideoAdCooldownType type)
    {
        if (mmmAdManager.PlacementAvailable("store_reward_video"))
        {
            if (isActiveAndEnabled && type == cooldownType)
            {
                CanvasGroup mask = DarkenMask.GetComponent<CanvasGroup>();

                if (!isVideoRewardPlaying
                    && mask.alpha == 1)
                {
                    PreTimerText.enabled = true;
                    UnavailableText.enabled = false;
                    StartCoroutine(EnableButton());
                }
            }
        }
        else if (isActiveAndEnabled && type == cooldownType)
        {
            CanvasGroup mask = DarkenMask.GetComponent<CanvasGroup>();
            mask.alpha = 1;
            mask.blocksRaycasts = true;
            UnavailableText.enabled = true;
            PreTimerText.enabled = false;
            DuringTimerText.enabled = false;
        }
    }

    /// <summary>
    /// The flag is set as soon as the ad is requested. On success the placement is preloaded for
    /// the next use and the button is darkened before the reward runs. The cooldown reset and the
    /// flag clear happen in Always, so they run whether the action succeeds or fails.
    /// </summary>
    private void OnClick()
    {
        IPromise videoPromise = mmmAdManager.DisplayPlacement("store_reward_video");
        isVideoRewardPlaying = true;
        videoPromise.Done(() =>
        {
            mmmAdManager.PreloadPlacement("store_reward_video");
            DisableButton();

            if (postVideoAction != null)
            {
                postVideoActionPromise = postVideoAction();
                postVideoActionPromise.Always(() =>
                {
                    postVideoActionPromise = null;
                    adTimerManager.ResetVideoAdRewardCooldown(cooldownType);
                    isVideoRewardPlaying = false;
                });
            }
        }).Fail((e) =>
        {
            // A failed ad does not reset the cooldown; it only darkens the button and clears the
            // flag.
            Snitch.Log("ShopRewardedVideoButton: Video Failed: " + e.Message);
            DisableButton();
            isVideoRewardPlaying = false;
        });
    }

    /// <summary>
    /// Lowers alpha by 0.2 every 0.05 seconds, about a quarter second in total. The last value
    /// written is the smallest one still above zero, and raycasts stay blocked until the loop ends.
    /// </summary>
    private IEnumerator EnableButton()
    {
        CanvasGroup mask = DarkenMask.GetComponent<CanvasGroup>();
        DuringTimerText.enabled = false;

        for (float alpha = 1.0f; alpha > 0.0f; alpha -= 0.2f)
        {
            mask.alpha = alpha;
            yield return new WaitForSeconds(0.05f);
        }
        mask.blocksRaycasts = false;
    }

    /// <summary>
    /// Acts only when the mask is not already fully dark, so a dark button keeps its current text,
    /// such as the unavailable text.
    /// </summary>
    private void DisableButton()
    {
        CanvasGroup mask = DarkenMask.GetComponent<CanvasGroup>();
        if (mask.alpha < 1)
        {
            mask.alpha = 1;
            mask.blocksRaycasts = true;
            PreTimerText.enabled = true;
            DuringTimerText.enabled = true;
            UnavailableText.enabled = false;
        }
    }

    public IPromise HideSelf()
    {
        Deferred deferred = new Deferred();
        StartCoroutine(AnimationExit(deferred));
        return deferred;
    }

    public IPromise ShowSelf(bool immediate = false)
    {
        Deferred deferred = new Deferred();
        StartCoroutine(AnimationEnter(deferred, immediate));
        return deferred;
    }

    public void Finish()
    {
        CleanButton();
        pool.Release<ShopRewardedVideoButton>(this, PoolId);
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }

    private IEnumerator AnimationExit(Deferred toResolve = null)
    {
        Animator.SetBool("Active", false);

        while (!Animator.GetCurrentAnimatorStateInfo(0).IsName("ShopPurchasableButtonOff"))
        {
            yield return null;
        }

        if (toResolve != null)
        {
            toResolve.Resolve();
        }
    }

    private IEnumerator AnimationEnter(Deferred toResolve, bool immediate)
    {
        Animator.SetBool("Active", true);

        if (immediate)
        {
            Animator.Play("ShopPurchasableButtonIdle");
        }
        else
        {
            while (!Animator.GetCurrentAnimatorStateInfo(0).IsName("ShopPurchasableButtonIdle") || Animator.IsInTransition(0))
            {
                yield return null;
            }
        }
        toResolve.Resolve();
    }

    /// <summary>
    /// Removing the subscriptions here stops a pooled button from reacting to ad timer events for
    /// an entry it no longer shows.
    /// </summary>
    private void CleanButton()
    {
        if (slotAvatar != null)
        {
            slotAvatar.ReturnToPool();
            slotAvatar = null;
        }

        TitleText.text = string.Empty;
        DescriptionText.text = string.Empty;
        RemainingTime.text = string.Empty;

        Animator.Play("ShopPurchasableButtonOff", 0);

        adTimerManager.TimeChanged -= UpdateRemainingTime;
        adTimerManager.VideoAdRewardClaimable -= VideoRewardReady;

        postVideoAction = null;

        Button.onClick.RemoveAllListeners();
    }
}
