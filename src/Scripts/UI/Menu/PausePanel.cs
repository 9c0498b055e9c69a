/*
 * Shows the pause modal and holds the game paused while it is up. Opening it takes two lenses, one
 * from the pause service and one from the audio player that mutes gameplay sound, then lifts the
 * panel above the current top canvas layer. A coroutine then refuses closes for a short real-time
 * window. Closing, returning to the menu and destruction each finish the pause lens through
 * UnpauseGame; closing and returning also finish the mute lens.
 */
using UnityEngine;
using DALRARA.SwitchBlade.Util;
using DALRARA.SwitchBlade.Util.Lenses;
using Zenject;
using DALRARA.SwitchBlade;
using System.Collections;

/// <summary>
/// Requires non-lazy singleton
/// </summary>
public class PausePanel : SwitchBladeInitializableBehaviour
{
    public event System.Action OnReturnToMenu = () => { };

    [SwitchBladeInject]
    AsyncLoadManager loadManager;

    [SwitchBladeInject]
    PendingMenuManager pendingNavigable;

    [SwitchBladeInject]
    IPauseGameService pauseGameService;

    [SwitchBladeInject]
    AudioPlayer audioPlayer;

    IDestructibleLens timeDilationLens;

    Lens muteGameplaySoundLens;

    [SwitchBladeInject]
    CanvasCameraDepthManager depthManager;

    public Animator Animator;

    // This value keeps the modal open for a minimum amount of time before the user can close it,
    // to prevent an accidental immediate exit.
    public float minimumTimeBeforeClosable = 0.25f;

    public CanvasGroup CanvasGroup;
    /// <summary>
    /// Set only while HoldModalOpen runs; while true, ClosePauseModal returns without doing
    /// anything.
    /// </summary>
    bool lockedOpen;

    public CanvasCameraDepthHandler depthHandler;

    protected override void Initialized()
    {
        CanvasGroup.blocksRaycasts = false;
    }

    public void OpenPauseModal()
    {
        // A mute lens that is still live is finished before a new one is requested, so opening
        // twice never leaves the earlier lens in force.
        if (muteGameplaySoundLens != null && !muteGameplaySoundLens.IsFinished)
        {
            muteGameplaySoundLens.Finish();
        }

        muteGameplaySoundLens = audioPlayer.RequestGameplayMuteLens();

        PauseGame();
        // Puts the modal one layer above the highest layer in use; for example, a current maximum
        // of 3 gives layer 4.
        depthHandler.Layer = depthManager.GetCurrentMaxLayer(false) + 1;

        CanvasGroup.blocksRaycasts = true;
        Animator.SetBool("Active", true);

        this.StartCoroutine(HoldModalOpen());
    }

    private IEnumerator HoldModalOpen()
    {
        lockedOpen = true;
        // WaitForSecondsRealtime runs on unscaled time, so the wait still ends while the game is
        // paused.
        yield return new WaitForSecondsRealtime(minimumTimeBeforeClosable);
        lockedOpen = false;
    }

    public void ClosePauseModal()
    {
        // A close inside the minimum window is dropped, not queued; the caller has to close again
        // later.
        if (lockedOpen)
        {
            return;
        }

        if (muteGameplaySoundLens != null && !muteGameplaySoundLens.IsFinished)
        {
            muteGameplaySoundLens.Finish();
        }

        UnpauseGame();

        CanvasGroup.blocksRaycasts = false;
        Animator.SetBool("Active", false);
    }

    /// <summary>
    /// Subscribers are notified before the mute and pause lenses are released; the animator and
    /// raycast blocking are left as they are.
    /// </summary>
    public void ReturnToMenu()
    {
        OnReturnToMenu();

        if (muteGameplaySoundLens != null && !muteGameplaySoundLens.IsFinished)
        {
            muteGameplaySoundLens.Finish();
        }

        UnpauseGame();
    }

    void OnDestroy() 
    {
        UnpauseGame();
    }

    /// <summary>
    /// Finishes any live pause lens before asking the service for a new one, so only one pause
    /// request from this panel is held at a time.
    /// </summary>
    void PauseGame() 
    {
        if (timeDilationLens != null && !timeDilationLens.IsFinished)
        {
            timeDilationLens.Finish();
        }

        timeDilationLens = pauseGameService.PauseGame();
    }

    void UnpauseGame() 
    {
        if (timeDilationLens != null && !timeDilationLens.IsFinished)
        {
            timeDilationLens.Finish();
        }
    }

    public void ToggleDebugMenu()
    {

    }
}
