/*
 * Plays the reveal of one reward. Factory.Create claims a pooled panel, stores the reward and a
 * lens to finish, and BeginAnimation stops particles, publishes the star tier and builds the
 * avatar, the info view and a Focus nav button. When the panel is fully active, that button
 * becomes an Emphasize one and DoContextualRewardSequence runs. It first plays a full-screen
 * reveal for character rewards, then flies RewardComp into the tray button for the reward's
 * location, finishes the lens and taps the panel on. OnBeginExit stops an unfinished sequence, and
 * CleanPanel returns pooled pieces and releases the panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util;
using DALRARA.SwitchBlade.Util.Lenses;
using UnityEngine;
using Zenject;

public class RewardPanel : SequencePanel, IStarTierProvider, ISelectableElementProvider
{
    [Header("Reward Components")]
    public RectTransform RewardAvatarArea;
    public RectTransform RewardComp;
    /// <summary>
    /// Original parent of RewardComp. It is restored after the fly-in and in CleanPanel, because
    /// the sequence moves RewardComp under a tray button.
    /// </summary>
    Transform cachedParent;
    public RectTransform InfoArea;
    public AudioClip RewardBouncesClip;
    public AudioClip RewardBouncesIntoClip;
    ISelectionButtonInfo currentInfo;

    [SwitchBladeInject] FillableSlotAvatarSprite.Factory fillableAvatarFactory;
    IFillableSlotAvatar currentAvatar;
    [SwitchBladeInject] FillableSlotAvatarSpine.Factory fillableAvatarSpineFactory;
    [SwitchBladeInject] PoolingService pool;

    [SwitchBladeInject] NavOverlay navOverlay;

    [SwitchBladeInject] AudioPlayer audioPlayer;

    NavTrayButtonFocusLens focus;
    [SwitchBladeInject] SelectableElementAssetService assetService;
    public float initialWaitTime = .1f;
    public float animationTime = 1f;
    public float waitBeforeFinish = .5f;
    /// <summary>
    /// Stays 1 until BeginAnimation copies the reward's StarRating.
    /// </summary>
    int starTier = 1;
    public event Action<int> OnTierUpdate = delegate { };
    public int Current { get { return starTier; } }

    public event Action<ISelectableElement> OnElementUpdate = delegate { };
    public ISelectableElement ReferenceElement { get { return info; } }

    ISelectableElement info;
    /// <summary>
    /// Lens passed to Factory.Create and finished when RewardComp lands, just before the tray
    /// button bounces.
    /// </summary>
    Lens toFinish;
    Coroutine rewardSequenceRoutine;
    Coroutine characterAnimationRoutine;
    /// <summary>
    /// Undoes what PlayCharacterAnimation has built so far if it is stopped early. It first covers
    /// only the spine, then the spine and the stars, and is cleared at the normal end.
    /// </summary>
    Action characterCleanup;

    /// <summary>
    /// Evaluated at normalized time 0..1. The horizontal and vertical values multiply the starting
    /// local position, so a start of (400, -200) with both curves at 0.5 gives (200, -100).
    /// </summary>
    public AnimationCurve verticalMotion, horizontalMotion, scaleMotion;

    [Header("Character Reward Animation")]
    public RectTransform StarRect;
    public RectTransform CharacterFullScreenRewardArea;
    public Animator CharacterWhiteFadeAnimator;
    public Animator CharacterRewardBackgroundAnimator;
    public GameObject StarPrefab;
    public CanvasGroup CharacterRewardCanvasGroup;
    [SerializeField] List<ParticleSystem> PlayOnCharacterReveal = new List<ParticleSystem>();
    [SerializeField] List<ParticleSystem> StopOnCharacterSlideIn = new List<ParticleSystem>();
    [SerializeField] List<ParticleSystem> PlayOnCharacterSlideOut = new List<ParticleSystem>();
    public float characterSlideSpeed = 1;
    public float fadeOutAnimationTime = .5f;
    public float fadeInAnimationTime = .5f;
    public float addedDelayPerExtraStar = .2f;
    public float delayAfterStarReveal = 1.2f;
    /// <summary>
    /// Evaluated with the star count 1, 2, 3 and not with normalized time; the result is the wait
    /// after that star appears.
    /// </summary>
    public AnimationCurve starDelayCurve;
    public AnimationSpeedSequencePanelConfig LensConfig;
    protected override void Initialized()
    {
        // Captured before any sequence can move RewardComp elsewhere.
        cachedParent = RewardComp.parent;
        if (isActiveAndEnabled)
            InitializedThenEnabled();
    }

    void BeginAnimation()
    {
        // A panel claimed from the pool may still hold particles from an earlier reward, so all
        // three lists are stopped here.
        foreach(var particle in PlayOnCharacterReveal)
        {
            particle.Stop();
        }
        foreach (var particle in StopOnCharacterSlideIn)
        {
            particle.Stop();
        }
        foreach (var particle in PlayOnCharacterSlideOut)
        {
            particle.Stop();
        }

        starTier = info.StarRating;
        OnTierUpdate(starTier);
        currentAvatar = fillableAvatarFactory.Create(info.Avatar, RewardAvatarArea, true);
        currentInfo = assetService.CreateSelectionButtonInfo(info, InfoArea);
        // Each focus request is finished before the next one: here in OnFullyActive and
        // OnBeginExit, and finally in CleanPanel.
        focus = navOverlay.RequestButton(NavButtonPriority.Focus);
    }

    public override void OnFullyActive()
    {
        focus.Finish();
        focus = navOverlay.RequestButton(NavButtonPriority.Emphasize, assetService.GetLocationInFlow(info));
        rewardSequenceRoutine = StartCoroutine(DoContextualRewardSequence(assetService.GetLocationInFlow(info)));
    }
    
    IEnumerator PlayCharacterAnimation()
    {
        float timer = 0f;
        // Because this test is <=, the loop runs at least one frame even when the factory's snap
        // option set fadeOutAnimationTime to 0.
        while (timer <= fadeOutAnimationTime)
        {
            timer += Time.deltaTime * speedMultiplier;
            var timeInAnimation = timer / (fadeOutAnimationTime);

            CharacterWhiteFadeAnimator.Play("FadeOut", 0, timeInAnimation);
            yield return null;
        }
        // Jumps the background to the end of its FadeOut clip at once.
        CharacterRewardBackgroundAnimator.Play("FadeOut", 0, 1);

        foreach (var particle in PlayOnCharacterReveal)
        {
            particle.Play();
        }
        timer = 0f;
        while (timer < fadeInAnimationTime)
        {
            timer += Time.deltaTime* speedMultiplier;
            var timeInAnimation = timer / fadeInAnimationTime;
            CharacterWhiteFadeAnimator.Play("FadeIn", 0, timeInAnimation);

            yield return null;
        }
        // The cast holds because DoContextualRewardSequence starts this routine only when info's
        // exact type is SelectableCharacterWrapper.
        var selectableCharacterInfo = (SelectableCharacterWrapper)info;
        var spine = fillableAvatarSpineFactory.Create(selectableCharacterInfo.ComplexAsset,selectableCharacterInfo.SpineZoomUI,selectableCharacterInfo.SpineOffsetUI, CharacterFullScreenRewardArea);
        // Set right after creation, so an exit during loading still returns the spine.
        characterCleanup = () => spine.ReturnToPool();
        while (!spine.FullyLoaded)
        {
            yield return null;
        }
        timer = 0f;
        // characterSlideSpeed is used as a duration. Alpha and scale grow together, so with a
        // value of 1 and the timer at 0.5 both are 0.5.
        while (timer < characterSlideSpeed)
        {
            timer += Time.deltaTime* speedMultiplier;
            var timeInAnimation = timer / characterSlideSpeed;

            CharacterRewardCanvasGroup.alpha = timeInAnimation;
            CharacterFullScreenRewardArea.transform.localScale = new Vector3(timeInAnimation, timeInAnimation, timeInAnimation);
            yield return null;
        }
        foreach (var particle in StopOnCharacterSlideIn)
        {
            particle.Stop();
        }

        var stars = new List<GameObject>();
        // Replaced so that an early stop also destroys any stars already spawned.
        characterCleanup = () => { spine.ReturnToPool(); foreach (var star in stars) Destroy(star); };
        var starCount = 0;

        // Spawns one star per StarRating and waits after each. A rating of 3 waits curve(1), then
        // curve(2), then curve(3).
        while (starCount < selectableCharacterInfo.StarRating)
        {
            var newStar = Instantiate(StarPrefab);
            newStar.transform.SetParent(StarRect, false);
            newStar.SetActive(true);
            stars.Add(newStar);

            starCount++;
            timer = 0f;
            var delay = starDelayCurve.Evaluate(starCount);
            while (timer < delay)
            {
                timer += Time.deltaTime* speedMultiplier;
                yield return null;
            }
        }
        // Queues CriticalIn1 and then CriticalOut1 on track 0; both are sped up by speedMultiplier
        // like the timers.
        var CritIntrackEntry = spine.SpineImage.AnimationState.SetAnimation(0,"CriticalIn1", false);
        var CritOutTrackEntry = spine.SpineImage.AnimationState.AddAnimation(0, "CriticalOut1", false, 0f);

        CritIntrackEntry.TimeScale = speedMultiplier;
        CritOutTrackEntry.TimeScale = speedMultiplier;

        timer = 0f;
        // Slides the character from x 0 to -300 over delayAfterStarReveal.
        while (timer < delayAfterStarReveal)
        {
            timer += Time.deltaTime* speedMultiplier;
            var timeInAnimation = timer / delayAfterStarReveal;

            var localPosition = CharacterFullScreenRewardArea.localPosition;
            localPosition.x = Mathf.Lerp(0, -300, timeInAnimation);
            CharacterFullScreenRewardArea.localPosition = localPosition;
            yield return null;
        }

        foreach (var particle in PlayOnCharacterSlideOut)
        {
            particle.Play();
        }
        timer = 0f;
        // Slides back from -300 to 0 while shrinking and fading out, as the background fades back
        // in.
        while (timer < characterSlideSpeed)
        {
            timer += Time.deltaTime* speedMultiplier;
            var timeInAnimation = timer / characterSlideSpeed;
            var inverseTimeInAnimation = 1 - timeInAnimation;
            var localPosition = CharacterFullScreenRewardArea.localPosition;
            localPosition.x = Mathf.Lerp(-300, 0, timeInAnimation);
            CharacterFullScreenRewardArea.localPosition = localPosition;
            CharacterFullScreenRewardArea.transform.localScale = new Vector3(inverseTimeInAnimation, inverseTimeInAnimation, inverseTimeInAnimation);
            CharacterRewardCanvasGroup.alpha = inverseTimeInAnimation;
            CharacterRewardBackgroundAnimator.Play("FadeIn", 0, timeInAnimation);
            yield return null;
        }
        foreach (var particle in PlayOnCharacterSlideOut)
        {
            particle.Stop();
        }
        // Normal end: it releases the spine and stars and resets alpha, scale and x, so the next
        // reveal starts from 1, 1 and 0.
        spine.ReturnToPool();
        foreach (var star in stars)
        {
            Destroy(star);
        }
       
        foreach (var particle in PlayOnCharacterReveal)
        {
            particle.Stop();
        }
        CharacterRewardCanvasGroup.alpha = 1;
        var originalPosition = CharacterFullScreenRewardArea.localPosition;
        originalPosition.x = 0;
        CharacterFullScreenRewardArea.transform.localScale = new Vector3(1, 1, 1);
        CharacterFullScreenRewardArea.localPosition = originalPosition;
        StarPrefab.SetActive(false);
        stars.Clear();
        // Cleared so that a later OnBeginExit does not release the spine and stars a second time.
        characterCleanup = null;
    }
    
    IEnumerator DoContextualRewardSequence(NavigablePanelScriptable forLocation)
    {
        // An exact type test, so a subtype would not match. Yielding the Coroutine waits until the
        // character animation ends.
        if (info.GetType() == typeof(SelectableCharacterWrapper))
            yield return characterAnimationRoutine = StartCoroutine(PlayCharacterAnimation());

        float timer = 0f;
        while (timer < initialWaitTime)
        {
            timer += Time.deltaTime* speedMultiplier;
            yield return null;
        }

        var forTransform = navOverlay.GetTrayButtonTransform(forLocation);
        // SetParent keeps the world position, so RewardComp's local position is now its offset
        // from the tray button. The curves scale that offset toward the button.
        RewardComp.SetParent(forTransform);
        // As the first sibling, RewardComp is drawn behind the tray button's other children.
        RewardComp.SetSiblingIndex(0);

        timer = 0f;

        var startingPosition = new Vector2(RewardComp.localPosition.x, RewardComp.localPosition.y);

        audioPlayer.PlayClip(RewardBouncesClip, AudioMixerGroup.Menu);

        while (timer < animationTime)
        {
            timer += Time.deltaTime * speedMultiplier;
            var timeInAnimation = timer / animationTime;
            RewardComp.localPosition = new Vector3(horizontalMotion.Evaluate(timeInAnimation) * startingPosition.x, verticalMotion.Evaluate(timeInAnimation) * startingPosition.y, 0);

            var scale = scaleMotion.Evaluate(timeInAnimation);
            RewardComp.localScale = new Vector3(scale, scale, 1);

            yield return null;
        }

        // The lens is finished before the bounce and its sound play.
        toFinish.Finish();
        navOverlay.TriggerTrayButtonBounce(forLocation);

        audioPlayer.PlayClip(RewardBouncesIntoClip, AudioMixerGroup.Menu);

        timer = 0f;
        while (timer < waitBeforeFinish)
        {
			timer += Time.deltaTime * speedMultiplier;
            yield return null;
        }

        // RewardComp is handed back to its own parent before TapPanel is called.
        RewardComp.SetParent(cachedParent);
        TapPanel();
        // Null marks the sequence as done, so OnBeginExit skips stopping it.
        rewardSequenceRoutine = null;
    }

	public override void OnBeginExit()
	{
		// Runs only while the sequence is still going. The inner routine was started with its own
		// StartCoroutine, so stopping the outer one does not stop it, and it is stopped here
		// separately.
		if (rewardSequenceRoutine != null)
        {
            StopCoroutine(rewardSequenceRoutine);
            rewardSequenceRoutine = null;
            if (characterAnimationRoutine != null)
                StopCoroutine(characterAnimationRoutine);
            characterAnimationRoutine = null;
            if (characterCleanup != null)
                characterCleanup();
            characterCleanup = null;
		}
        
        focus.Finish();
        // Turns the Emphasize button back into a plain Focus one; CleanPanel finishes it later.
        focus = navOverlay.RequestButton(NavButtonPriority.Focus);
    }

    public override void CleanPanel()
    {
        base.CleanPanel();
        
        currentAvatar.ReturnToPool();
        // currentInfo is checked for null here, while currentAvatar is called without a check.
        if (currentInfo != null)
            currentInfo.ReturnToPool();

		focus.Finish();

        // Resets RewardComp in case an exit cut off the fly-in partway.
        RewardComp.SetParent(cachedParent);
        RewardComp.localPosition = Vector3.zero;
        RewardComp.localScale = Vector3.one;

		// Released last, after every pooled piece and the focus button are let go.
		pool.Release(this);
    }

        public class Factory
        {
            [SwitchBladeInject] IInstantiator instantiator;
            [SwitchBladeInject] PoolingService pool;
            [SwitchBladeInject] Transform poolRoot;

            /// <summary>
            /// Prepares a pooled panel for one reward. snapToWhiteOnCharacterReward skips the white
            /// fade-out by giving it zero length and jumping the fade animator to FadedOut.
            /// </summary>
            public RewardPanel Create(ISelectableElement reward, Lens toFinish, bool snapToWhiteOnCharacterReward = false)
            {
                var RewardPanel = pool.Claim(Instantiate, poolRoot, Vector3.zero);
                RewardPanel.transform.SetParent(null);
                RewardPanel.info = reward;

                // Raised after info is set, so listeners read the new element through
                // ReferenceElement.
                RewardPanel.OnElementUpdate(RewardPanel.info);

                RewardPanel.toFinish = toFinish;
                RewardPanel.RewardComp.localPosition = Vector3.zero;
                RewardPanel.BeginAnimation();
                RewardPanel.LensConfig.gameObject.SetActive(false);
                if(snapToWhiteOnCharacterReward)
                {
                    RewardPanel.fadeOutAnimationTime = 0;
                    RewardPanel.CharacterWhiteFadeAnimator.Play("FadedOut", 0, 0);
                }

                return RewardPanel;
            }

            /// <summary>
            /// Creation callback given to pool.Claim for when the pool has no panel to hand out.
            /// </summary>
            public RewardPanel Instantiate()
            {
                var RewardPanel = instantiator.InstantiatePrefabResourceForComponent<RewardPanel>("Prefabs/UI/RewardPanel");
                return RewardPanel;
            }
        }
}
