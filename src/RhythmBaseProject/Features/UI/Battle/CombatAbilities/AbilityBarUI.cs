/*
 * Drives one ability slot of the battle HUD for whichever combat character is current. It closes
 * an animated door, swaps in the ability found at abilityIndex while the door is shut, then opens
 * it again and eases a fill bar toward the ability's power-to-cost ratio. Team changes restart
 * that swap, and HUD piece changes can force the door shut. The power observable sets the fill
 * target that Update chases each frame. Door sounds stay silent from Initialized until the combat
 * director reports battle start.
 */
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util;
using DALRARA.SwitchBlade.Util.Lenses;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class AbilityBarUI : SwitchBladeInitializableBehaviour
{
    public Image abilityBar;
    public Image abilityBarBG;
    [SerializeField] AudioClip doorOpenClip;
    [SerializeField] AudioClip doorCloseClip;
    [SerializeField] AudioClip abilityFillAudioClip;
    [SwitchBladeInject] TeamFacade teamFacade;
    /// <summary>
    /// Fill ratio the bar moves toward, written only by ObservablePower_OnValueChanged;
    /// currentAmount is the value actually shown.
    /// </summary>
    float targetAmount;
    float currentAmount;
    public int abilityIndex;
    public Animator Animator;
    CombatCharacterInstance currentCombatInstance;
    BoardAbilityInstance currentAbility;
    /// <summary>
    /// Handle of the running SetupAbilityBehindDoors, nulled when it completes, so a newer
    /// character change can stop a pending swap.
    /// </summary>
    Coroutine settingAbilityRoutine;
    [SwitchBladeInject] BattleHUD battleHUD;
    [SwitchBladeInject] AudioPlayer audioPlayer;

    [SwitchBladeInject] CombatDirector combatDirector;
    
    /// <summary>
    /// Set from the HUD; while true the door stays closed whatever isOpen says.
    /// </summary>
    bool forceCloseDoor;
    bool isOpen;
    protected override void Initialized()
    {
        isOpen = false;
        // Overrides the field's initial true so no door sound plays while the HUD sets itself up.
        playAudio = false;
        teamFacade.CombatTeam.ObservableCurrentCombatCharacterInstance.OnValueChanged += CombatTeam_OnCombatTeamChanged;
        // Called once directly so the slot reflects the character already current at
        // initialization.
        CombatTeam_OnCombatTeamChanged();
        battleHUD.OnPiecesChange += BattleHUD_OnPiecesChange;
        combatDirector.OnBattleStart += CombatDirector_OnBattleStart;
        BattleHUD_OnPiecesChange();
    }

    bool playAudio = true;
    void CombatDirector_OnBattleStart()
    {
        playAudio = true;
    }

    void BattleHUD_OnPiecesChange()
    {
        forceCloseDoor = battleHUD.GetAbilitiesHidden();
        if (Animator != null)
        {
            UpdateDoorState();
        }
    }

    void CombatTeam_OnCombatTeamChanged()
    {
        currentCombatInstance = teamFacade.CombatTeam.ObservableCurrentCombatCharacterInstance.Current;
        if (currentCombatInstance != null)
        {
            UpdateAbilityComp();
            // Passing true snaps the shown fill straight to targetAmount instead of easing toward
            // it.
            AbilityPointsChanged(true);
        }
    }

    void UpdateAbilityComp()
    {
        //We will get a character that has no ability at that index, or whose ability is animating out. We need to keep the door closed until the ability is ready
        if (settingAbilityRoutine != null)
        {
            // Stopping the earlier swap means only the latest character's ability gets loaded into
            // the slot.
            StopCoroutine(settingAbilityRoutine);
        }
        if(currentAbility!=null){
            // Unhooks the old ability so its power changes stop moving this bar.
            currentAbility.ObservablePower.OnValueChanged -= ObservablePower_OnValueChanged;
        }
        // For example, abilityIndex 2 needs at least three abilities; a character with two keeps
        // the door shut.
        var isAbilityAtIndex = currentCombatInstance.BoardAbilityInstances.Count > abilityIndex;
        if (isAbilityAtIndex)
        { 
            settingAbilityRoutine =  StartCoroutine(SetupAbilityBehindDoors());
        }
        else
        {
            isOpen = false;
            UpdateDoorState();
        }
    }

    System.Collections.IEnumerator SetupAbilityBehindDoors()
    {
        isOpen = false;
        UpdateDoorState();
        // Waits until the closed state is reached and no transition is running, so the icon is
        // swapped out of sight.
        while (!Animator.GetCurrentAnimatorStateInfo(0).IsName("AbilityCompInactive") || Animator.IsInTransition(0))
        {
            yield return null;
        }

        yield return new WaitForSeconds(.1f);
        currentAbility = currentCombatInstance.BoardAbilityInstances[abilityIndex];
        abilityBar.sprite = currentAbility.AbilityIcon;
        abilityBarBG.sprite = currentAbility.AbilityIcon;

        abilityBar.color = Color.white;
        // The background shows the same icon at 40% brightness, so the unfilled part of the bar
        // reads as a dimmed copy.
        abilityBarBG.color = new Color(.4f, .4f, .4f);
        // Subscribing and then calling the handler once sets targetAmount from the new ability's
        // current power.
        currentAbility.ObservablePower.OnValueChanged += ObservablePower_OnValueChanged;
        ObservablePower_OnValueChanged();
        isOpen = true;
        UpdateDoorState();
        
        settingAbilityRoutine = null;
    }

    void UpdateDoorState()
    {
        // The door opens only when an ability is loaded and the HUD is not hiding abilities.
        var animatorActive = isOpen && !forceCloseDoor;
        Animator.SetBool("Active", animatorActive);
        // The open clip needs the animator still in the closed state and the close clip needs it
        // in the open state, so a call that leaves the door as it was plays nothing.
        if (playAudio && !Animator.IsInTransition(0))
        {
            if (animatorActive)
            {
                if (Animator.GetCurrentAnimatorStateInfo(0).IsName("AbilityCompInactive") || Animator.IsInTransition(0))
                {
                    audioPlayer.PlayClip(doorOpenClip, AudioMixerGroup.Gameplay);
                }
            }
            else
            {
                if (Animator.GetCurrentAnimatorStateInfo(0).IsName("AbilityCompActive") || Animator.IsInTransition(0))
                {
                    audioPlayer.PlayClip(doorCloseClip, AudioMixerGroup.Gameplay);
                }
            }
        }
    }

    private void ObservablePower_OnValueChanged()
    {
        // Power over cost as a float, e.g. 3 of 4 points gives 0.75.
        var newSetting = 1f * currentAbility.CurrentPower / (1f * currentAbility.Cost);
        if (newSetting > targetAmount)
        {
            // The fill sound plays only when the ratio rises, not when power is spent.
            audioPlayer.PlayClip(abilityFillAudioClip, AudioMixerGroup.Gameplay);
        }
        targetAmount = newSetting;
    }

    private void AbilityPointsChanged()
    {
        AbilityPointsChanged(false);
    }

    private void AbilityPointsChanged(bool jumpBar =false)
    {
        if (jumpBar)
        {
            currentAmount = targetAmount;
        }
        UpdateBar();
    }

    float visualChargeSpeed = 2f;

    void Update()
    {
        // Moves at most 2 units of fill per second, so an empty-to-full change takes half a
        // second.
        currentAmount = Mathf.MoveTowards(currentAmount, targetAmount, visualChargeSpeed * Time.deltaTime);
        UpdateBar();
    }
    
    void UpdateBar(bool jumpBar=false)
    {
        abilityBar.fillAmount = currentAmount;
    }
}
