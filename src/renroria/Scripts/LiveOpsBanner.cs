/*
 * Runs a one-shot live-ops banner: it starts hidden and non-interactive, animates in on Show, and
 * on Engage or Finish animates out, settles a promise and destroys itself. Visibility is driven by
 * the IsHidden animator bool, and coroutines poll the shown and hidden state handles each frame
 * before changing interactivity. EngagePromise resolves when the user engages and rejects with
 * "User canceled" when the banner is finished instead.
 */
using System;
using System.Collections;
using DALRARA.SwitchBlade.Util.AnimParameters;
using DALRARA.SwitchBlade.Util.Promise;
using UnityEngine;
using Zenject;
using DALRARA.SwitchBlade;
using UnityEngine.UI;

public class LiveOpsBanner : MonoBehaviour
{
    public class Config
    {
        public Sprite Avatar;
    }

    public class Factory : Factory<Config, LiveOpsBanner>
    {
    }

    [LimitAnimParameter(LimitAnimParameterType.Bool)]
    public AnimParameterSelector IsHidden;
    public AnimStateHandle ShownState;
    public AnimStateHandle HiddenState;
    public CanvasGroup InteractionGroup;
    public Image Image;
    
    [SwitchBladeInject]
    private Config config;
    
    /// <summary>
    /// hasFinished makes Finish and Engage mutually exclusive and single-use; both also set
    /// hasShown so that a later Show call does nothing.
    /// </summary>
    private bool hasShown;
    private bool hasFinished;
    private Deferred isFinished = new Deferred();

    private void Start()
    {
        InteractionGroup.interactable = false;
        Image.sprite = config.Avatar;
        IsHidden.ApplyBool(true);
    }

    public void Show()
    {
        if (!hasShown)
        {
            hasShown = true;
            StartCoroutine(ShowRoutine());
        }
    }

    IEnumerator ShowRoutine()
    {
        IsHidden.ApplyBool(false);
        while (!ShownState.IsInSelectedState)
        {
            yield return null;
        }

        InteractionGroup.interactable = true;
    }

    public void Finish()
    {
        if (!hasFinished)
        {
            hasShown = true;
            hasFinished = true;
            StartCoroutine(DoFinish(false));
        }
    }
    
    public void Engage()
    {
        if (!hasFinished)
        {
            hasShown = true;
            hasFinished = true;
            StartCoroutine(DoFinish(true));
        }
    }
    
    private IEnumerator DoFinish(bool doResolve)
    {
        InteractionGroup.interactable = false;

        // Engage waits 0.1 s of unscaled time before hiding, so the delay still passes when
        // Time.timeScale is zero.
        if (doResolve)
        {
            yield return new WaitForSecondsRealtime(0.1f);
        }
        
        IsHidden.ApplyBool(true);
        while (!HiddenState.IsInSelectedState)
        {
            yield return null;
        }

        if (doResolve)
        {
            isFinished.Resolve();
        }
        else
        {
            isFinished.Reject(new Exception("User canceled"));
        }

        Destroy(gameObject);
    }
    
    public IPromise EngagePromise
    {
        get { return isFinished; }
    }
}
