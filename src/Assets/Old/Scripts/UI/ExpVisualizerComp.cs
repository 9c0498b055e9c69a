/*
 * Plays back an experience gain on a character's level bar. Configure rewinds the character's
 * current level and XP by the gained amount to find where the bar should start, then sets the
 * level label and the two fill images. StartAnimation then runs a coroutine that moves those
 * rewound values forward frame by frame until they match the character's current values. It plays
 * a looping sound while it runs and resolves the returned promise at the end. The coroutine reads
 * and mutates the start values that Configure computed, so Configure must run before
 * StartAnimation.
 */
using System.Collections;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util.Lenses;
using DALRARA.SwitchBlade.Util.Promise;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ExpVisualizerComp:MonoBehaviour {
    [SwitchBladeInject]
    private FillableSlotAvatarSprite.Factory spriteFactory;
    /// <summary>
    /// Returned to the pool and replaced on every Configure call, so repeated configuration does
    /// not stack avatars.
    /// </summary>
    private IFillableSlotAvatar currentAvatar;
    [SwitchBladeInject]
    private GameConstantsScriptable gameConstants;
    [SwitchBladeInject]
    private AudioPlayer audioPlayer;
    [SwitchBladeInject]
    private SequencePanel sequencePanel;
    [SerializeField]
    private AudioClip xpUpClip;

    public RectTransform CharacterAvatar;
    public TextMeshProUGUI LevelNumber;
    public Image BaseXPAmount;
    public Image AddedXPAmount;
    public Animator Animator;
    public GameObject LevelUpUnderlay;
    public GameObject LevelUpIcon;
    public AudioClip LevelUpClip;

    /// <summary>
    /// The animationStart pair is the displayed position, which the coroutine advances. The
    /// characterInstance pair is the fixed target it stops at.
    /// </summary>
    private int animationStartXP;
    private int characterInstanceXP;
    private int animationStartLevel;
    private int characterInstanceLevel;

    public void Configure(IInventoryCharacterInstance characterInstance,int addedXP){
        if(currentAvatar != null){currentAvatar.ReturnToPool();}
        currentAvatar = spriteFactory.Create(characterInstance.Representation.CharacterBase.AvatarResourcePath,CharacterAvatar,true);
        LevelUpUnderlay.SetActive (false);
        LevelUpIcon.SetActive (false);
        animationStartLevel = characterInstance.Progress.Level.Current;
        characterInstanceLevel = characterInstance.Progress.Level.Current;
        int xpGainLeft = addedXP;
        animationStartXP = characterInstance.Progress.XP.Current;
        characterInstanceXP = characterInstance.Progress.XP.Current;
        // Walks backwards through levels until the gain is used up. Example: at level 5 with 30 XP
        // and a gain of 50, 30 < 50, so the level drops to 4, 20 XP of gain remains, and the XP
        // becomes the full threshold of level 4 (say 100). Then 100 >= 20 gives a start of 80 XP
        // at level 4.
        while (xpGainLeft > 0) {
            if (animationStartXP >= xpGainLeft) {
                animationStartXP = animationStartXP - xpGainLeft;
                xpGainLeft = 0;
            } else {
                animationStartLevel = animationStartLevel - 1;
                xpGainLeft -= animationStartXP;
                animationStartXP = gameConstants.CharacterXpNeededToLevel (animationStartLevel);
            }
        }
        LevelNumber.text = animationStartLevel.ToString ();
        // Base fill is the start XP as a fraction of the start level's threshold; multiplying by
        // 1f forces float division.
        BaseXPAmount.fillAmount = (animationStartXP * 1f) / (gameConstants.CharacterXpNeededToLevel (animationStartLevel) * 1f);
        // When no level is crossed, the added bar already shows the final XP. Otherwise it shows
        // full, because the gain completes the starting level.
        if (characterInstance.Progress.Level.Current == animationStartLevel) {
            AddedXPAmount.fillAmount = (characterInstance.Progress.XP.Current * 1f) / (gameConstants.CharacterXpNeededToLevel (animationStartLevel) * 1f);
        } else {
            AddedXPAmount.fillAmount = 1f;
        }
    }

    /// <summary>
    /// The Deferred is returned immediately and resolved by the coroutine once the bar reaches the
    /// target.
    /// </summary>
    public IPromise StartAnimation(){
        Deferred result = new Deferred ();
        StartCoroutine (XPFillAnimation (result));
        return result;
    }

    private IEnumerator XPFillAnimation(Deferred deferred){
        Lens playLoopLens = audioPlayer.PlayLoopingClip (xpUpClip, AudioMixerGroup.Menu);
        while(animationStartLevel != characterInstanceLevel || animationStartXP != characterInstanceXP){
            int totalXPForLevel = gameConstants.CharacterXpNeededToLevel (animationStartLevel);
            // On the target level the bar stops at the target XP; on earlier levels it may fill to
            // the full threshold.
            int limit = totalXPForLevel;
            if (animationStartLevel == characterInstanceLevel) {
                limit = characterInstanceXP;
            }
            // Each step adds ceil(threshold / 25), so a level fills in about 25 steps. For
            // example, a threshold of 100 gives steps of 4 XP.
            animationStartXP = Mathf.Min (animationStartXP + Mathf.CeilToInt(totalXPForLevel / 25f), limit);
            // A full bar rolls over to the next level at 0 XP, refreshes the added fill for the
            // new level and plays the level-up effects.
            if(totalXPForLevel == animationStartXP){
                animationStartXP = 0;
                animationStartLevel++;
                LevelNumber.text = animationStartLevel.ToString();
                if (characterInstanceLevel == animationStartLevel) {
                    AddedXPAmount.fillAmount = (characterInstanceXP * 1f) / (gameConstants.CharacterXpNeededToLevel (animationStartLevel) * 1f);
                } else {
                    AddedXPAmount.fillAmount = 1f;
                }
                Animator.SetTrigger ("Bounce");
                audioPlayer.PlayClip(LevelUpClip,AudioMixerGroup.Menu);
                LevelUpUnderlay.SetActive (true);
                LevelUpIcon.SetActive (true);
            }
            BaseXPAmount.fillAmount = (animationStartXP * 1f) / (gameConstants.CharacterXpNeededToLevel (animationStartLevel) * 1f);
            // Waits about 0.025 seconds between steps, scaled by the sequence panel's speed
            // multiplier, so a larger multiplier finishes the wait sooner.
            float timer = 0.025f;
            while(timer > 0f){
                timer -= Time.deltaTime * sequencePanel.speedMultiplier;
                yield return null;
            }
        }
        // The loop sound is stopped before the promise resolves, so listeners do not hear it
        // continue.
        playLoopLens.Finish ();
        deferred.Resolve ();
    }
}
