/*
 * Drives a match timer display from a normalized time-left value, which is stored as a target on
 * each change; every frame a displayed value eases toward that target and scrubs an animation
 * clip. While time left is strictly between 0 and 1, a fuse image is shown and one looping fuse
 * sound plays, stopped at either end and on destroy. A separate handler shows the handle object
 * unless the HUD reports the timer hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util.Lenses;

public class MatchTimerUI : SwitchBladeInitializableBehaviour
{
    [SwitchBladeInject]
    private TeamFacade teamFacade;

    [SwitchBladeInject]
    private BattleHUD battleHUD;

    [SwitchBladeInject]
    private AudioPlayer audioPlayer;

    [SerializeField]
    private Lens fuseAudioLens;
    [SerializeField]
    private AudioClip fuseAudioClip;

    [SerializeField]
    private Animator timerAnimatior;

    private float currentValue;

    [SerializeField]
    private Image fuseImage;

    [SerializeField]
    private GameObject disableHandle;

    private float targetValue;

    protected override void Initialized()
    {
        base.Initialized();

        if (teamFacade.MatchTimer != null)
        {
            teamFacade.MatchTimer.TimeLeftNormalized.OnValueChanged += UpdateTimer;
            // Applies the current value once, since the handler only runs on later changes.
            UpdateTimer();
        }


        battleHUD.OnPiecesChange += BattleHUD_OnPiecesChange;
        BattleHUD_OnPiecesChange();
    }

    private void BattleHUD_OnPiecesChange()
    {
        if (disableHandle != null)
        {
            disableHandle.SetActive(!battleHUD.GetTimerHidden());
        }
    }

    private void Update()
    {
        // Moves at most 5 units per second, so a full 0-to-1 swing takes 0.2 seconds.
        currentValue = Mathf.MoveTowards(currentValue, targetValue, 5f * Time.deltaTime);

        if (timerAnimatior.isActiveAndEnabled && timerAnimatior.isInitialized)
        {
            // Playback position is 1 minus the value, so a full timer sits at the clip start.
            timerAnimatior.Play("BattleHudTimer", 0, 1f - currentValue);
        }
    }

    public void UpdateTimer()
    {
        if (teamFacade.MatchTimer.TimeLeftNormalized.Current != 0 && teamFacade.MatchTimer.TimeLeftNormalized.Current != 1)
        {
            fuseImage.enabled = true;
            // Starts a loop only when none is running, so repeated updates never stack sounds.
            if (fuseAudioLens == null || fuseAudioLens.IsFinished)
            {
                fuseAudioLens = audioPlayer.PlayLoopingClip(fuseAudioClip, AudioMixerGroup.Gameplay);
            }
        }
        else
        {
            fuseImage.enabled = false;
            if (fuseAudioLens != null && !fuseAudioLens.IsFinished)
            {
                fuseAudioLens.Finish();
            }
        }

        // Runs before targetValue is overwritten, so Flash fires only when time left increased.
        if (timerAnimatior.isActiveAndEnabled && timerAnimatior.isInitialized && targetValue < teamFacade.MatchTimer.TimeLeftNormalized.Current)
        {
            timerAnimatior.SetTrigger("Flash");
        }

        targetValue = teamFacade.MatchTimer.TimeLeftNormalized.Current;
    }

    public void OnDestroy()
    {
        if (fuseAudioLens != null && !fuseAudioLens.IsFinished)
        {
            fuseAudioLens.Finish();
        }
    }
}
