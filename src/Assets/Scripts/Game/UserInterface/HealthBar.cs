/*
 * Drives two animator layers as health bars for the team's current combat character. Layer 0
 * tracks health exactly, and layer 1 is an under-bar that drains toward it at a limited rate. The
 * component follows character swaps, re-subscribing to the new character's health changes. Update
 * runs on those events and also each frame through Unity. While any lens from
 * RequestStopUnderbarLens is alive, the under-bar is frozen.
 */
using System.Collections.Generic;

using UnityEngine;

using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util.Lenses;

using TMPro;

public class HealthBar : SwitchBladeInitializableBehaviour
{
    [SwitchBladeInject]
    private TeamFacade teamFacade;

    public Animator Animator;
    public TextMeshProUGUI characterName;

    [SwitchBladeInject]
    private MMMLocalizationHelper localizationHelper;

    private CombatCharacterInstance currentChartacter;

    /// <summary>
    /// Each entry is an outstanding request to freeze the under-bar; while the list is non-empty,
    /// Update leaves layer 1 where it is.
    /// </summary>
    private List<Lens> stopUnderbarLenses = new List<Lens>();

    /// <summary>
    /// Normalized units per second the under-bar may fall; at 1.5, a drop from full to half health
    /// takes about a third of a second.
    /// </summary>
    private float underBarMoveSpeed = 1.5f;
    private float underBarCurrentNormalizedPosition = 1f;

    protected override void Initialized()
    {
        base.Initialized();

        // Speed 0 stops the animator advancing by itself, so the normalizedTime passed to Play
        // pins each layer on the frame that represents the fill.
        Animator.speed = 0;
        teamFacade.CombatTeam.ObservableCurrentCombatCharacterInstance.OnValueChanged += CombatTeam_OnCombatTeamChanged;

        // Catches up with a character that was already set before the subscription was made.
        if (teamFacade.CombatTeam.ObservableCurrentCombatCharacterInstance.Current != null)
        {
            CombatTeam_OnCombatTeamChanged();
        }
    }

    public Lens RequestStopUnderbarLens()
    {
        Lens stopUnderbarLens = new Lens();
        stopUnderbarLenses.Add(stopUnderbarLens);
        // Update runs both when a lens is added and when it ends, so the freeze takes and releases
        // effect at once rather than next frame.
        Update();

        stopUnderbarLens.Always(() =>
        {
            stopUnderbarLenses.Remove(stopUnderbarLens);
            Update();
        });

        return stopUnderbarLens;
    }

    private void CombatTeam_OnCombatTeamChanged()
    {
        // Detaches from the previous character's health so its changes stop driving this bar.
        if (currentChartacter != null)
        {
            currentChartacter.CurrentHealth.OnValueChanged -= Update;
        }

        currentChartacter = teamFacade.CombatTeam.ObservableCurrentCombatCharacterInstance.Current;
        characterName.text = currentChartacter.Representation.LocalizedName.ToUpper();

        currentChartacter.CurrentHealth.OnValueChanged += Update;

        int currentValue = currentChartacter.CurrentHealth.Current;
        int maxValue = currentChartacter.MaxHealth;

        float normalizedValue = (float)currentValue / maxValue;


        // On a swap the under-bar jumps to the new character's health instead of draining from the
        // old character's value.
        underBarCurrentNormalizedPosition = normalizedValue;
        // Time is 1 minus the fill, so full health sits at time 0; e.g. 30 of 120 health gives
        // 0.25 and plays at 0.75, clamped to 0..1.
        Animator.Play("HealthUnderBarScroll", 1, Mathf.Clamp(1 - underBarCurrentNormalizedPosition, 0, 1));
        Update();
    }

    public void Update()
    {
        if (currentChartacter == null)
        {
            return;
        }

        int currentValue = currentChartacter.CurrentHealth.Current;
        int maxValue = currentChartacter.MaxHealth;

        float normalizedValue = (float)currentValue / maxValue;


        Animator.Play("HealthBarScroll", 0, Mathf.Clamp(1 - normalizedValue, 0, 1));

        if (stopUnderbarLenses.Count == 0)
        {
            // Rising health snaps the under-bar up; falling health makes it chase, e.g. from 1.0
            // toward 0.4 with deltaTime 0.02 it moves 0.03 per call.
            if (underBarCurrentNormalizedPosition < normalizedValue)
            {
                underBarCurrentNormalizedPosition = normalizedValue;
            }
            else
            {
                underBarCurrentNormalizedPosition = Mathf.MoveTowards(underBarCurrentNormalizedPosition, normalizedValue, underBarMoveSpeed * Time.deltaTime);
            }

            Animator.Play("HealthUnderBarScroll", 1, Mathf.Clamp(1 - underBarCurrentNormalizedPosition, 0, 1));
        }
    }
}
