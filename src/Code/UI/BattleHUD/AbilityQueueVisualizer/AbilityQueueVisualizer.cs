/*
 * Keeps a row of placements in step with the combined queue of the current turn. Changes to each
 * phase's queue, the ability processor, or the current character's attack rhythm all trigger
 * UpdateVisualizer. UpdateVisualizer gathers the visual instances in the section order set by the
 * latest phase start and releases placements whose GUID is gone. It then moves or creates
 * placements until the list order matches, and updates every position. A character switch moves
 * the rhythm subscriptions to the new character.
 */
using System;
using System.Collections.Generic;
using DALRARA.SwitchBlade;
using UnityEngine;
using Zenject;

public class AbilityQueueVisualizer : SwitchBladeInitializableBehaviour
{
    /// <summary>
    /// These are the sections of the combined queue. ToTurnStructure maps the four phase-backed
    /// sections to turn phases. AbilityQueue comes from the ability processor and AttackCombo from
    /// the attack rhythm system.
    /// </summary>
    private enum TurnStructure
    {
        AbilityQueue,
        PrePrepare,
        PostPrepare,
        PreExecute,
        AttackCombo,
        PostExecute,
    }
    
    [SwitchBladeInject]
    private TeamFacade teamFacade;

    private AttackRhythmSystem currentAttackRhthmSystem;
    
    public AbilityQueueVisual abilityVisualTemplate;
    public AbilityQueuePlacement abilityPlacementTemplate;

    [SwitchBladeInject]
    private AbilityQueuePlacement.Factory placementFactory;
    
    /// <summary>
    /// Holds the current section order and is replaced whole on each phase start.
    /// </summary>
    private TurnStructure[] turnStructure;

    /// <summary>
    /// This is filled once in Initialized. Dictionary.Add needs each phase to map to a different
    /// section.
    /// </summary>
    private Dictionary<TurnStructure, IQueueSystem> turnSectionQueues = new Dictionary<TurnStructure, IQueueSystem>();

    /// <summary>
    /// Kept in display order: entry i shows the i-th drawable instance from
    /// GetVisualFromTurnSegments.
    /// </summary>
    private List<AbilityQueuePlacement> visualPlacements = new List<AbilityQueuePlacement>();

    private ICombatAbilityProcessor abilityProcessor;
    
    /// <summary>
    /// Chooses whether sibling indices are counted from the end of the container.
    /// </summary>
    public bool isRightSide = true;
    
    protected override void Initialized()
    {
        base.Initialized();
        
        // Pooled, so the template visuals that were shipped in the prefab are returned to the pool
        if (abilityVisualTemplate != null)
        {
            abilityVisualTemplate.ReturnToPool();
        }

        if (abilityPlacementTemplate != null)
        {
            abilityPlacementTemplate.ReturnToPool();
        }
        
        var turnControl = teamFacade.CharacterTurnControl;
        abilityProcessor = teamFacade.CombatAbilityProcessor;

        foreach (var phase in turnControl.AllPhases)
        {
            turnSectionQueues.Add(ToTurnStructure(phase.Type), phase.QueueSystem);
            phase.OnPhaseBegin += PhaseStarted;
            phase.QueueSystem.OnQueueSegmentAdded += UpdateVisualizer;
            phase.QueueSystem.OnQueueSegmentRemoved += UpdateVisualizer;
        }
        
        // Ability processor updates refresh the row without a segment argument.
        abilityProcessor.AbilityProcessorUpdated += UpdateVisualizer;
        
        teamFacade.CombatTeam.OnCharacterSwitch += CombatTeam_OnCharacterSwitch;
        // The first call subscribes to the starting character's rhythm system.
        SetupAttackRythmSystem();
    }

    private void CombatTeam_OnCharacterSwitch(CharacterController characterSwitchedFrom, CharacterController characterSwitchTo, CharacterSwitchReason reason)
    {
        SetupAttackRythmSystem();
    }

    private void SetupAttackRythmSystem()
    {
        // The old character's handlers are removed first, so a switch never leaves two rhythm
        // systems driving the row.
        if (currentAttackRhthmSystem != null)
        {
            currentAttackRhthmSystem.AttackAdded -= UpdateVisualizer;
            currentAttackRhthmSystem.AttackRemoved -= UpdateVisualizer;
            currentAttackRhthmSystem.AtMaxAttack.OnValueChanged -= UpdateMaxCombo;
        }
        currentAttackRhthmSystem = teamFacade.CombatTeam.CurrentCharacterSystem.AttackRhythmSystem;
        
        currentAttackRhthmSystem.AttackAdded += UpdateVisualizer;
        currentAttackRhthmSystem.AttackRemoved += UpdateVisualizer;
        currentAttackRhthmSystem.AtMaxAttack.OnValueChanged += UpdateMaxCombo;
    }
    
    private void UpdateVisualizer(IQueueSegment queueSegment)
    {
        UpdateVisualizer();
    }

    private void UpdateMaxCombo()
    {
        for(var i = 0; i < visualPlacements.Count; i++)
        {
            if (i == 0)
            {
                // Only the first placement shows the max-combo state; every other placement is set
                // to false.
                visualPlacements[i].UpdateMax(currentAttackRhthmSystem.AtMaxAttack.Current);
            }
            else
            {
                visualPlacements[i].UpdateMax(false);
            }
        }
    }
    
    private void UpdateVisualizer()
    {
        var turnVisuals = GetVisualFromTurnSegments();

        // Return retired placements to the pool
        for (var i = visualPlacements.Count - 1; i >= 0; i--)
        {
            // The loop runs backwards so RemoveAt does not skip the next entry.
            var placement = visualPlacements[i];
            if (!ValidateGUIDAgainstQueue(placement.Instance.Guid, turnVisuals))
            {
                // This placement was returned to the pool
                placement.ReturnToPool();
                visualPlacements.RemoveAt(i);
            }
        }

        // Counts only drawable instances, so entries skipped below take no slot.
        var placementIndex = 0;
        foreach (var segmentVisual in turnVisuals)
        {
            if (segmentVisual == null 
                || segmentVisual.QueueSegmentVisual == null 
                || segmentVisual.QueueSegmentVisual.Sprite == null)
            {
                continue;
            }
            
            // Insert or pull placement from the pool
            if (visualPlacements.Count <= placementIndex || visualPlacements[placementIndex].Instance.Guid != segmentVisual.Guid)
            {
                // A slot is kept when its GUID already matches. Otherwise a matching placement
                // later in the list is moved here, or a new one is created. Example: list A,B,C
                // and queue C,A,B. At index 0, C is found at 2 and moved, giving C,A,B, and the
                // rest then match.
                var existingIndex = visualPlacements.FindIndex(placementIndex, p => p.Instance.Guid == segmentVisual.Guid);
                if (existingIndex >= 0)
                {
                    var existingPlacement = visualPlacements[existingIndex];
                    visualPlacements.RemoveAt(existingIndex);
                    visualPlacements.Insert(placementIndex, existingPlacement);
                    // On the right side the index is mirrored. With 4 children, index 0 becomes 3,
                    // the last child, the same spot the factory picks for a new placement.
                    existingPlacement.transform.SetSiblingIndex(isRightSide ? Mathf.Max(0, transform.childCount - 1 - placementIndex) : placementIndex);
                }
                else
                {
                    var newPlacement = placementFactory.Create(segmentVisual, isRightSide, placementIndex, transform);
                    
                    visualPlacements.Insert(placementIndex, newPlacement);
                }
            }
            
            placementIndex++;
        }
        
        // Every placement is updated, because an insertion or removal shifts the slots after it.
        foreach (var placement in visualPlacements)
        {
            placement.UpdatePosition();
        }
    }

    // Checks to see if the GUID is currently in the turn queue
    private bool ValidateGUIDAgainstQueue(Guid id, IEnumerable<QueueSegmentVisualInstance> activeInstances)
    {
        
        foreach (var instance in activeInstances)
        {
            if (instance.Guid.Equals(id))
            {
                return true;
            }
        }
        
        return false;
    }

    private IEnumerable<QueueSegmentVisualInstance> GetVisualFromTurnSegments()
    {
        var output = new List<QueueSegmentVisualInstance>();

        // Sections are concatenated in the current order, and null sources are skipped.
        foreach (var section in turnStructure)
        {
            IEnumerable<QueueSegmentVisualInstance> val = null;
            switch (section)
            {
                case TurnStructure.AbilityQueue:
                    val = abilityProcessor.AbilityVisuals;
                    break;
                case TurnStructure.AttackCombo:
                    // This is read from the current character on every call, so it follows a
                    // switch.
                    val = teamFacade.CombatTeam.CurrentCharacterSystem.AttackRhythmSystem.GetQueueVisualizer();
                    break;
                default:
                    val = turnSectionQueues[section].QueueSystemVisuals;
                    break;
            }

            if (val != null)
            {
                output.AddRange(val);
            }
        }
        
        return output;
    }

    private void PhaseStarted(ICombatTurnControllerPhase phase)
    {
        // Each phase start rotates the later sections so the current phase's own sections come
        // right after AbilityQueue. For example, BeginPrepare gives AbilityQueue, PrePrepare,
        // PostPrepare, PreExecute, AttackCombo, PostExecute.
        switch (phase.Type)
        {
            case TurnPhaseType.BeginExecute:
                OrderTurnSections(TurnStructure.AbilityQueue, TurnStructure.PreExecute, TurnStructure.AttackCombo, TurnStructure.PostExecute, TurnStructure.PrePrepare, TurnStructure.PostPrepare);
                break;
            case TurnPhaseType.BeginPrepare:
                OrderTurnSections(TurnStructure.AbilityQueue, TurnStructure.PrePrepare, TurnStructure.PostPrepare, TurnStructure.PreExecute, TurnStructure.AttackCombo, TurnStructure.PostExecute);
                break;
            case TurnPhaseType.EndExecute:
                OrderTurnSections(TurnStructure.AbilityQueue, TurnStructure.AttackCombo, TurnStructure.PostExecute, TurnStructure.PrePrepare, TurnStructure.PostPrepare, TurnStructure.PreExecute);
                break;
            default: 
                OrderTurnSections(TurnStructure.AbilityQueue, TurnStructure.PostPrepare, TurnStructure.PreExecute, TurnStructure.AttackCombo, TurnStructure.PostExecute, TurnStructure.PrePrepare);
                break;
        }
    }
    
    private void OrderTurnSections(params TurnStructure[] ordering)
    {
        turnStructure = ordering;
    }

    private List<AbilityVisualizationStruct> ConstructAbilityVisualization(IQueueSystem queueSystem)
    {
        return null;
    }

    /// <summary>
    /// Any phase type other than the three listed maps to PostPrepare.
    /// </summary>
    private static TurnStructure ToTurnStructure(TurnPhaseType phaseType)
    {
        switch (phaseType)
        {
            case TurnPhaseType.BeginExecute:
                return TurnStructure.PreExecute;
            case TurnPhaseType.BeginPrepare:
                return TurnStructure.PrePrepare;
            case TurnPhaseType.EndExecute:
                return TurnStructure.PostExecute;
            default:
                return TurnStructure.PostPrepare;
        }
    }
}
