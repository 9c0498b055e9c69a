/*
 * Shows how many attacks are queued in the team's rhythm system as an "x N" label that bounces,
 * grows and tilts as the count changes. It follows the current combat character: on each change it
 * moves its subscription from the previous rhythm system to teamFacade.RhythmSystemInfo and
 * records the count without animating.
 */
using System;
using DALRARA.SwitchBlade;
using UnityEngine;
using TMPro;
using Zenject;

public class ChargeUp : SwitchBladeInitializableBehaviour
{
    [SerializeField] TextMeshProUGUI text;
    [SerializeField] Animator bounceAnimator;
    [SerializeField] Transform growthTransform;
    [Inject] TeamFacade teamFacade;

    IRhythmSystemInformationProvider attackRhythmSystem;

    int currentValue = int.MaxValue;

    protected override void Initialized()
    {
        teamFacade.CombatTeam.ObservableCurrentCombatCharacterInstance.OnValueChanged += ObservableCurrentCombatCharacterInstance_OnValueChanged;
        ObservableCurrentCombatCharacterInstance_OnValueChanged();
    }

    void ObservableCurrentCombatCharacterInstance_OnValueChanged()
    {
        if (teamFacade.CombatTeam.ObservableCurrentCombatCharacterInstance.Current == null)
            return;

        if (attackRhythmSystem != null)
        {
            attackRhythmSystem.AttacksInQueue.OnValueChanged -= UpdateValue;
        }

        attackRhythmSystem = teamFacade.RhythmSystemInfo;
        attackRhythmSystem.AttacksInQueue.OnValueChanged += UpdateValue;

        currentValue = CountAttacksInQueue();
    }

    void UpdateValue()
    {
        int newValue = CountAttacksInQueue();

        // A falling count triggers "BounceIn" and a rising one "BounceOut"; an equal count
        // triggers neither.
        if (currentValue > newValue)
        {
            bounceAnimator.SetTrigger("BounceIn");
        }
        else if (currentValue < newValue)
        {
            bounceAnimator.SetTrigger("BounceOut");
        }

        // Each queued attack adds 10% scale, capped at 150% extra: 7 attacks give 1.7, 20 give
        // 2.5.
        var bonusSize = newValue * 0.1f;
        if (bonusSize > 1.5f)
            bonusSize = 1.5f;
        growthTransform.localScale = new Vector3(1 + bonusSize, 1 + bonusSize, 1);

        if (newValue != 0)
        {
            // This is the integer overload of Random.Range, so the tilt is a whole number of
            // degrees from -12 to 11.
            growthTransform.eulerAngles = new Vector3(0, 0, UnityEngine.Random.Range(-12, 12));
            text.text = "x" + newValue;
        }
        else
        {
            growthTransform.localRotation = Quaternion.identity;
            text.text = string.Empty;
        }

        currentValue = newValue;
    }

    int CountAttacksInQueue()
    {
        return teamFacade.RhythmSystemInfo.AttacksInQueue.Current;
    }
}
