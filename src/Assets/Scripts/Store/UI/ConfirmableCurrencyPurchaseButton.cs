/*
 * Implements a two-press purchase button: the first press swaps the price view for a confirm view,
 * and the second runs the confirm callback. The result is shown as loading, success or failure,
 * and a timed revert returns to the price view. Each view is an Image whose fillAmount a coroutine
 * trades with another's. targetState names the view being shown; danglingState names the view
 * being left while a swap runs, and during that time the Button is not interactable. A pooled
 * Factory binds price text and callbacks to each claimed instance and resets it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

using Zenject;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util;
using DALRARA.SwitchBlade.Util.Lenses;
using DALRARA.SwitchBlade.Util.Promise;

/// <summary>
/// Result of the confirm callback: IsConfirmed selects success or loading over failure, and a
/// still-pending LoadingPromise keeps the button in the loading view until it settles.
/// </summary>
public struct ConfirmResult
{
    public bool IsConfirmed;
    public IPromise LoadingPromise;

    public ConfirmResult(bool isConfirmed, IPromise loadingPromise = null)
    {
        IsConfirmed = isConfirmed;
        LoadingPromise = loadingPromise;
    }
}

public class ConfirmableCurrencyPurchaseButton : SwitchBladeInitializableBehaviour
{
    /// <summary>
    /// Builds buttons through the pool, warming two instances when constructed; Create rebinds a
    /// claimed instance's price source, callbacks and highlight, then runs Initialize and ResetAll
    /// so it opens on the price view.
    /// </summary>
    public class Factory : IFactory<Config, RectTransform, ConfirmableCurrencyPurchaseButton>
    {
        private IInstantiator instantiator;
        private PoolingService pool;
        private Transform poolRoot;

        public Factory(IInstantiator instantiator, PoolingService pool, Transform poolRoot)
        {
            this.instantiator = instantiator;
            this.pool = pool;
            this.poolRoot = poolRoot;

            pool.Warm(Instantiate, 2);
        }

        public ConfirmableCurrencyPurchaseButton Create(Config config, RectTransform parentContainer)
        {
            ConfirmableCurrencyPurchaseButton newButton = pool.Claim(Instantiate, poolRoot, Vector3.zero);

            newButton.transform.SetParent(parentContainer, false);
            newButton.transform.localScale = Vector3.one;

            newButton.price = config.ObservableText;
            // Paired with the removal in ReturnToPool and OnDestroy, so each claim leaves one
            // subscription.
            newButton.price.OnValueChanged += newButton.Price_OnValueChanged;

            newButton.onAttempt = config.ExecuteOnAttempt;
            newButton.onConfirm = config.ExecuteOnConfirm;

            if (config.HighlightButton)
            {
                newButton.PriceCompBG.material = newButton.HighlightMaterial;
            }
            else
            {
                // Clearing the material keeps a highlight from an earlier pooled use from carrying
                // over.
                newButton.PriceCompBG.material = null;
            }

            newButton.Initialize();
            newButton.ResetAll();

            return newButton;
        }

        public ConfirmableCurrencyPurchaseButton Instantiate()
        {
            var obj = instantiator.InstantiatePrefabResourceForComponent<ConfirmableCurrencyPurchaseButton>("Prefabs/UI/ConfirmableCurrencyPurchaseButton");
            return obj;
        }
    }

    /// <summary>
    /// NULL is only given to danglingState, where it means no swap is in progress.
    /// </summary>
    private enum ConfirmableButtonState
    {
        INITIAL,
        CONFIRM,
        FAILED,
        LOADING,
        SUCCESS,
        NULL
    }

    [SwitchBladeInject]
    private GameConstantsScriptable constants;

    [SwitchBladeInject]
    private PoolingService pool;

    [SwitchBladeInject]
    private AudioPlayer audioPlayer;

    [SwitchBladeInject]
    private MMMLocalizationHelper locHelper;

    private IObservableValue<string> price;

    private Coroutine transitionRoutine;
    /// <summary>
    /// Progress from 0 to 1 of the current swap; the mid-swap reversal in ClickButton reads it to
    /// resume from the same fill.
    /// </summary>
    private float transitionPercent;
    private Coroutine danglingRevertRoutine;

    /// <summary>
    /// targetState is the view being moved to or shown; danglingState is the view left behind, and
    /// it is set back to NULL when a swap completes.
    /// </summary>
    private ConfirmableButtonState targetState;
    private ConfirmableButtonState danglingState;

    [Header("Button Components")]

    public Button Button;
    public CanvasGroup canvasGroup;
    public Animator Animator;

    public Image PriceComp;
    public TextMeshProUGUI PriceText;


    public Image ConfirmComp;

    public Image FailureComp;
    public TextMeshProUGUI FailureText;

    public Image SuccessComp;

    public Image LoadingComp;
    public TextMeshProUGUI LoadingText;

    /// <summary>
    /// Lets TransitionComp derive targetState from the destination image, so every image passed to
    /// it must be one of these five keys.
    /// </summary>
    private Dictionary<Image, ConfirmableButtonState> stateLookups;
    private Func<ConfirmResult> onConfirm;
    private Func<bool> onAttempt;

    public Image PriceCompBG;
    public Material HighlightMaterial;

    [Space(10)]
    [Header("Duration Fields")]
    public float TransitionTime = 0.1f;
    public float ConfirmRevertTime = 5f;
    public float NonConfirmRevertTime = 1f;

    [Space(10)]
    [Header("Button OnClick Sounds")]

    public AudioClip NeutralSound = null;
    public AudioClip PositiveSound = null;
    public AudioClip NegativeSound = null;

    /// <summary>
    /// True only while the target is CONFIRM; it is updated in TransitionComp and reset to false in
    /// ResetAll.
    /// </summary>
    private ObservableStruct<bool> isVisualizingConfirm;
    public IObservableValue<bool> IsVisualizingConfirm
    {
        get
        {
            return isVisualizingConfirm;
        }
    }

    /// <summary>
    /// While true, swap progress and revert countdowns pause, holding the button's current look.
    /// </summary>
    private bool isPressed;

    protected override void Initialized()
    {
        stateLookups = new Dictionary<Image, ConfirmableButtonState>();
        stateLookups.Add(PriceComp, ConfirmableButtonState.INITIAL);
        stateLookups.Add(ConfirmComp, ConfirmableButtonState.CONFIRM);
        stateLookups.Add(FailureComp, ConfirmableButtonState.FAILED);
        stateLookups.Add(SuccessComp, ConfirmableButtonState.SUCCESS);
        stateLookups.Add(LoadingComp, ConfirmableButtonState.LOADING);

        Canvas canvas = gameObject.GetComponent<Canvas>();
        if (canvas != null)
        {
            DestroyImmediate(canvas);
        }

        isVisualizingConfirm = new ObservableStruct<bool>(false);
    }

    /// <summary>
    /// Each re-enable cancels running swaps and returns to the price view.
    /// </summary>
    protected override void InitializedThenEnabled()
    {
        ResetAll();
    }

    public void SetInactive()
    {
        canvasGroup.interactable = false;
        Animator.SetBool("VisualDisable", true);
        SetPressed(false);
    }

    public void SetActive()
    {
        canvasGroup.interactable = true;
        Animator.SetBool("VisualDisable", false);
        SetPressed(false);
    }

    public void SetPressed(bool setTo)
    {
        isPressed = setTo;
    }

    public void VirtualPressedOn()
    {
        SetPressed(true);
    }

    public void VirtualPressOff()
    {
        SetPressed(false);
    }

    private void Price_OnValueChanged()
    {
        if (price == null)
        {
            return;
        }

        // Change fires only on a real difference; the failure view shows the same text as the
        // price.
        if (PriceText.text != price.Current)
        {
            if (Animator.isActiveAndEnabled)
            {
                Animator.SetTrigger("Change");
            }

            PriceText.text = FailureText.text = price.Current;
        }
    }


    /// <summary>
    /// Coroutines are stopped first so none writes fills after the reset; the price view is then
    /// shown full with the others empty, target INITIAL and no dangling state, which re-enables the
    /// Button.
    /// </summary>
    private void ResetAll()
    {
        KillCoroutines();

        PriceText.text = string.Empty;
        // Restores the default localized text, undoing any OverrideLoadingText from earlier use.
        LoadingText.text = locHelper.GetLocalizedString("panel_shop_purchasing", LocalizedTextCategory.menu.ToString());

        danglingState = ConfirmableButtonState.NULL;
        targetState = ConfirmableButtonState.INITIAL;
        Animator.SetBool("VisualDisable", false);

        PriceComp.fillAmount = 1;
        ConfirmComp.fillAmount = 0;
        FailureComp.fillAmount = 0;
        SuccessComp.fillAmount = 0;
        LoadingComp.fillAmount = 0;

        isVisualizingConfirm.UpdateValue(false);

        Price_OnValueChanged();
        UpdateButtonState();
    }

    private void KillCoroutines()
    {
        if (danglingRevertRoutine != null)
        {
            StopCoroutine(danglingRevertRoutine);
            danglingRevertRoutine = null;
        }

        if (transitionRoutine != null)
        {
            StopCoroutine(transitionRoutine);
            transitionRoutine = null;
        }
    }

    private void OnDestroy()
    {
        if (price != null)
        {
            price.OnValueChanged -= Price_OnValueChanged;
        }
    }

    /// <summary>
    /// Undoes SetInactive's interactable flag and drops the price subscription so the pooled
    /// instance stops reacting to the old price.
    /// </summary>
    public void ReturnToPool()
    {
        canvasGroup.interactable = true;
        price.OnValueChanged -= Price_OnValueChanged;
        pool.Release(this);
    }

    public void OverrideLoadingText(string withText)
    {
        LoadingText.text = withText;
    }

    public void ClickButton()
    {
        // Presses while loading are ignored; only the promise's Done or Fail callbacks leave this
        // view.
        if (targetState == ConfirmableButtonState.LOADING)
        {
            return;
        }

        // With no swap running, the press acts on the view currently shown.
        if (danglingState == ConfirmableButtonState.NULL)
        {
            switch (targetState)
            {
                case ConfirmableButtonState.INITIAL:
                    PlayButtonClickSound(NeutralSound);

                    // Without an attempt callback, every attempt is allowed.
                    bool shouldContinue = true;
                    if (onAttempt != null)
                    {
                        shouldContinue = onAttempt();
                    }

                    if (shouldContinue)
                    {
                        transitionRoutine = StartCoroutine(TransitionComp(PriceComp, ConfirmComp));
                        // Schedules the confirm view to slide back to price after
                        // ConfirmRevertTime if the second press never comes.
                        danglingRevertRoutine = StartCoroutine(RevertToState(ConfirmComp, PriceComp, ConfirmRevertTime));
                    }
                    else
                    {
                        transitionRoutine = StartCoroutine(TransitionComp(PriceComp, FailureComp, 0, 0));
                        danglingRevertRoutine = StartCoroutine(RevertToState(FailureComp, PriceComp, NonConfirmRevertTime));
                    }
                    break;

                case ConfirmableButtonState.CONFIRM:
                    PlayButtonClickSound(PositiveSound);
                    // Cancels the pending revert so it cannot cut into the result view.
                    KillCoroutines();

                    ConfirmResult result = onConfirm();
                    if (result.IsConfirmed)
                    {
                        // A missing or already settled promise goes straight to the success view.
                        if (result.LoadingPromise != null && result.LoadingPromise.IsPending())
                        {
                            transitionRoutine = StartCoroutine(TransitionComp(ConfirmComp, LoadingComp));
                            result.LoadingPromise.Done(LoadingSucceeded);
                            result.LoadingPromise.Fail(LoadingFailed);
                        }
                        else
                        {
                            transitionRoutine = StartCoroutine(TransitionComp(ConfirmComp, SuccessComp));
                            danglingRevertRoutine = StartCoroutine(RevertToState(SuccessComp, PriceComp, NonConfirmRevertTime));
                        }
                    }
                    else
                    {
                        transitionRoutine = StartCoroutine(TransitionComp(ConfirmComp, FailureComp, 1, 0));
                        danglingRevertRoutine = StartCoroutine(RevertToState(FailureComp, PriceComp, NonConfirmRevertTime));
                    }

                    break;

                // Pressing a result view skips the rest of its revert delay and slides back to
                // price at once.
                case ConfirmableButtonState.SUCCESS:
                    KillCoroutines();
                    transitionRoutine = StartCoroutine(TransitionComp(SuccessComp, PriceComp, 1));
                    break;

                case ConfirmableButtonState.FAILED:
                    PlayButtonClickSound(NegativeSound);
                    KillCoroutines();
                    transitionRoutine = StartCoroutine(TransitionComp(FailureComp, PriceComp, 1));
                    break;

                default:
                    break;
            }

            return;
        }

        // Dangling Frame Logic
        switch (targetState)
        {
            // Handles only the confirm view sliding back to price: it reverses toward confirm from
            // 1 - transitionPercent, so 0.3 through the revert resumes confirm at 0.7 fill with no
            // jump.
            case ConfirmableButtonState.INITIAL:
                if (danglingState == ConfirmableButtonState.CONFIRM)
                {
                    KillCoroutines();
                    transitionRoutine = StartCoroutine(TransitionComp(PriceComp, ConfirmComp, 0, 1f - transitionPercent));
                    danglingRevertRoutine = StartCoroutine(RevertToState(ConfirmComp, PriceComp, ConfirmRevertTime));
                }
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Same as the immediate success path, but starting from the loading view.
    /// </summary>
    private void LoadingSucceeded()
    {
        KillCoroutines();
        transitionRoutine = StartCoroutine(TransitionComp(LoadingComp, SuccessComp));
        danglingRevertRoutine = StartCoroutine(RevertToState(SuccessComp, PriceComp, NonConfirmRevertTime));
    }

    private void LoadingFailed(Exception e)
    {
        KillCoroutines();
        transitionRoutine = StartCoroutine(TransitionComp(LoadingComp, FailureComp));
        danglingRevertRoutine = StartCoroutine(RevertToState(FailureComp, PriceComp, NonConfirmRevertTime));
    }

    private void PlayButtonClickSound(AudioClip audioClip)
    {
        if (audioClip != null)
        {
            audioPlayer.PlayClip(audioClip, AudioMixerGroup.Menu);
        }
    }

    /// <summary>
    /// Records the old target as dangling, then takes the new target from toComp. The two images
    /// get opposite fill origins, and direction picks which side, so one empties as the other
    /// fills. SmoothDamp eases progress toward 1 over about TransitionTime. On completion it clears
    /// the dangling state, which re-enables the Button, and clears transitionRoutine so a waiting
    /// revert may start.
    /// </summary>
    private IEnumerator TransitionComp(Image fromComp, Image toComp, int direction = 0, float startPosition = 0)
    {
        var velocity = 0.0f;
        transitionPercent = startPosition;

        danglingState = targetState;
        targetState = stateLookups[toComp];

        fromComp.fillOrigin = 1 - direction;
        toComp.fillOrigin = direction;

        UpdateButtonState();

        bool isVisualizing = targetState == ConfirmableButtonState.CONFIRM;
        bool currentVisualizationState = isVisualizingConfirm.Current;
        if (currentVisualizationState != isVisualizing)
        {
            isVisualizingConfirm.UpdateValue(isVisualizing);
        }

        // SmoothDamp only approaches 1, so the loop stops at 0.99 and the fill is snapped to
        // exactly 1 after it.
        while (transitionPercent < 0.99f)
        {
            if (!isPressed)
            {
                transitionPercent = Mathf.SmoothDamp(transitionPercent, 1, ref velocity, TransitionTime);
                SetTransitionToValue(fromComp, toComp, transitionPercent);
            }
            yield return null;
        }

        SetTransitionToValue(fromComp, toComp, 1);

        danglingState = ConfirmableButtonState.NULL;
        UpdateButtonState();

        transitionRoutine = null;
    }

    private void UpdateButtonState()
    {
        Button.interactable = danglingState == ConfirmableButtonState.NULL;
    }

    private IEnumerator RevertToState(Image fromComp, Image toComp, float withDelay)
    {
        // The wait includes TransitionTime, so the delay counts roughly from the end of the
        // forward slide, e.g. 0.1 + 5 = 5.1 s for a confirm; only unpaused frames count down.
        var waitTime = TransitionTime + withDelay;
        while (waitTime > 0)
        {
            if (!isPressed)
            {
                waitTime -= Time.deltaTime;
            }
            yield return null;
        }

        // Reverts only when no swap is running; if one is, this revert is dropped and the current
        // view stays.
        if (transitionRoutine == null)
        {
            transitionRoutine = StartCoroutine(TransitionComp(fromComp, toComp, 1, 0));
        }

        danglingRevertRoutine = null;
    }

    private void SetTransitionToValue(Image settingFrom, Image settingTo, float setTo)
    {
        settingFrom.fillAmount = 1 - setTo;
        settingTo.fillAmount = setTo;
    }

    /// <summary>
    /// Values copied onto a button by Factory.Create; ObservableText must be set, since Create
    /// subscribes to it directly.
    /// </summary>
    public class Config
    {
        public Func<bool> ExecuteOnAttempt;
        public Func<ConfirmResult> ExecuteOnConfirm;

        public IObservableValue<string> ObservableText;

        public Config()
        {
        }

        public bool HighlightButton = false;
    }
}
