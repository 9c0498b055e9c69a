/*
 * Drives a panel through an Animator-controlled entry and exit. SetActive(true) sets the Active
 * bool, waits for or jumps to the SequencePanelActive state, then marks the panel fully active.
 * SetActive(false) clears Active, waits for SequencePanelInactive, marks the panel offscreen and
 * runs CleanPanel. Completion is a separate flag cleared on entry and set by TapPanel, which
 * callers poll through ISequencePanel. While entered, the panel holds a HUD lens that CleanPanel
 * releases, and it copies the speed controller's value onto the animator.
 */
using System;
using System.Collections;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util.Lenses;
using UnityEngine;
using UnityEngine.UI;

public class SequencePanel : SwitchBladeInitializableBehaviour, ISequencePanel
{


    [Header("Panel Components")]
    public Animator PanelAnimator;
    public LayoutGroup MainPanelMargins;

    private bool isFullyActive = false;

    [SwitchBladeInject]
    private InterfaceAnimationSpeedController speedController;

    /// <summary>
    /// UpdateAnimationSpeed overwrites this from the speed controller, so an inspector value does
    /// not last.
    /// </summary>
    public float speedMultiplier;

    /// <summary>
    /// The HUD is optional, so every use is null-checked.
    /// </summary>
    [SwitchBladeInjectOptional]
    private GameHud HUD;


    private Lens HUDHold;
    public bool ShowsHUDWhileActive = true;

    public event Action OnClean;

    protected override void Initialized()
    {
        if (isActiveAndEnabled)
        {
            InitializedThenEnabled();
        }        
    }

    /// <summary>
    /// The subscription is removed both in CleanPanel and in OnDisable.
    /// </summary>
    protected override void InitializedThenEnabled()
    {
        speedController.onSeqencePanelSpeedChange += UpdateAnimationSpeed;
        UpdateAnimationSpeed();
    }

    /// <summary>
    /// When skipIn is set, entry jumps straight to the active state instead of waiting out the
    /// enter animation.
    /// </summary>
    public void SetActive(bool setTo, bool skipIn = false)
    {
        if(setTo)
        {
            StartCoroutine(EnterPanel(skipIn));
        }
        else
        {
            StartCoroutine(ExitAndCleanPanel());
        }
    }

    public void TapPanel()
    {
        isComplete = true;
    }

    /// <summary>
    /// Both flags start true, so a panel that was never entered reads as complete and offscreen.
    /// </summary>
    bool isComplete = true;
    private bool isFinishedAndOffscreen = true;

    private IEnumerator EnterPanel(bool skipIn)
    {
        isComplete = false;
        isFinishedAndOffscreen = false;

       
        PanelAnimator.SetBool("Active", true);
        OnBeginEnter();

        // Only one HUD lens is held; entering again while one exists reuses it.
        if (HUD != null && HUDHold == null)
        {
            HUDHold = HUD.RequestLens(1, ShowsHUDWhileActive, false);
        }

        if (skipIn)
        {
            PanelAnimator.Play("SequencePanelActive");
        }
        else
        {
            // Polls animator layer 0 each frame until the enter transition reaches the active
            // state.
            while (!PanelAnimator.GetCurrentAnimatorStateInfo(0).IsName("SequencePanelActive"))
            {
                yield return null;
            }                    
        }

  
        // The hook runs before the flag flips, so pollers see the panel as fully active only after
        // the override returns.
        OnFullyActive();
        isFullyActive = true;
    }

    private void UpdateAnimationSpeed()
    {
        speedMultiplier = speedController.GetSequencePanelSpeed();
        if (PanelAnimator != null)
        {
            PanelAnimator.speed = speedMultiplier;
        }
    }

    private IEnumerator ExitAndCleanPanel()
    {
        isFullyActive = false;
        OnBeginExit();

        PanelAnimator.SetBool("Active", false);

        // Waits on layer 0 for the inactive state before the panel counts as offscreen and is
        // cleaned.
        while (!PanelAnimator.GetCurrentAnimatorStateInfo(0).IsName("SequencePanelInactive"))
        {
            yield return null;
        }
        isFinishedAndOffscreen = true;
        OnFullyActiveAndOffscreen();

        CleanPanel();
    }

    public void SetFinal()
    {
        PanelAnimator.SetBool("Final", true);      
    }


    public virtual void OnBeginEnter()
    {
    }

    public virtual void OnFullyActive()
    {

    }

    public virtual void OnBeginExit()
    {

    }

    public virtual void OnFullyActiveAndOffscreen()
    {
    }

    /// <summary>
    /// Removing a handler that is not subscribed does nothing, so this and OnDisable can both run.
    /// Overrides should call the base to keep the unsubscription and the HUD release.
    /// </summary>
    public virtual void CleanPanel()
    {
        speedController.onSeqencePanelSpeedChange -= UpdateAnimationSpeed;

        if (OnClean != null)
        {
            OnClean();
        }

        if (HUD != null && HUDHold != null)
        {
            HUDHold.Finish();
            HUDHold = null;
        }
    }

    private void OnDisable()
    {
        speedController.onSeqencePanelSpeedChange -= UpdateAnimationSpeed;
    }
    #region ISequencePanel implementation


    public bool IsComplete()
    {
        return isComplete;
    }

    public bool IsFullyActive()
    {
        return isFullyActive;
    }

    public bool IsFinishedAndOffscreen()
    {
        return isFinishedAndOffscreen;
    }

    #endregion
}
