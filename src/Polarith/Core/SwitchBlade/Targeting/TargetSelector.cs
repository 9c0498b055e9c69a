/*
 * Keeps an observable list of the characters this component can currently target, drawn from its
 * own team and the targeter's opposing team. Targets must pass two filters. The capture set is
 * computed at initialization or on each enable. The active set is recomputed whenever either team
 * switches characters or a sibling ISelectionCondition changes its permitted targets. Each set is
 * first narrowed by the configurable owner, life, alignment and presence tests, then intersected
 * with every condition's permitted targets. The published list is the capture set intersected with
 * the active set.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util;

public class TargetSelector : SwitchBladeInitializableBehaviour
{
    /// <summary>
    /// Forwards changes of one ISelectionCondition to its selector. Parent is set only between
    /// enabling and disabling, so changes that arrive while the selector is disabled are ignored.
    /// </summary>
    private class SelectionConditionWrapper
    {

        public TargetSelector Parent; 
        public ISelectionCondition Condition;

        public SelectionConditionWrapper(ISelectionCondition condition)
        {
            this.Condition = condition;

            condition.PermissibleCaptureTargets.OnValueChanged += PermissibleCaptureTargets_OnValueChanged;
            condition.PermissibleActiveTargets.OnValueChanged += PermissibleActiveTargets_OnValueChanged;

        }

        private void PermissibleCaptureTargets_OnValueChanged()
        {
            // A recapture is needed only when some captured target has left the permitted capture
            // set; additions alone leave the captured set as it is.
            if (Parent != null
                && Parent.possibleTargets.Except(Condition.PermissibleCaptureTargets.Current).Any())
            {
                Parent.RecaptureTargets();
                Parent.UpdateTargetList();
            }
        }
        
        private void PermissibleActiveTargets_OnValueChanged()
        {
            if (Parent != null)
            {
                Parent.UpdateTargetList();
            }
        }

    }

    /// <summary>
    /// Each Either value turns off its test; the other two values require the property to hold or
    /// not to hold.
    /// </summary>
    private enum OwnerState
    {
        IsOwner,
        IsNotOwner,
        Either
    }
    private enum LifeState
    {
        Alive,
        NotAlive,
        Either
    }
    private enum FriendlyState
    {
        Friendly,
        NotFriendly,
        Either
    }
    private enum PresentState
    {
        Present,
        NotPresent,
        Either
    }

    /// <summary>
    /// One set of the four tests, applied in FilterTargets and AddTeamMembersIfValid.
    /// </summary>
    [Serializable]
    private struct TargetingConditions
    {
        public OwnerState Owner;
        public LifeState Status;
        public FriendlyState Alignment;
        public PresentState Presence;
    }

    [SwitchBladeInject]
    private ICombatTeam combatTeam;
    [SwitchBladeInject]
    private CharacterController owner;
    [SwitchBladeInject]
    private ICharacterControllerTargeter targeter;

    /// <summary>
    /// When true, the capture set is rebuilt on every enable; when false, it is captured once
    /// during initialization and kept.
    /// </summary>
    [SerializeField]
    private bool RecaptureOnEnable = true;
        
    [SerializeField]
    private TargetingConditions conditionsForCapture = new TargetingConditions()
    {
        Owner = OwnerState.Either,
        Alignment = FriendlyState.NotFriendly,
        Presence = PresentState.Present,
        Status = LifeState.Alive
    };
    [SerializeField]
    private TargetingConditions conditionsForActiveTargeting = new TargetingConditions()
    {
        Owner = OwnerState.Either,
        Alignment = FriendlyState.NotFriendly,
        Presence = PresentState.Present,
        Status = LifeState.Alive
    };
    private ObservableList<CharacterController> targets = new ObservableList<CharacterController>();

    /// <summary>
    /// The captured set; only these characters can ever appear in targets.
    /// </summary>
    private List<CharacterController> possibleTargets = new List<CharacterController>();
    
    private List<SelectionConditionWrapper> selectionConditions = new List<SelectionConditionWrapper>();

    public IObservableValue<IList<CharacterController>> CurrentValidTargets
    {
        get { return targets; }
    }

    protected override void Initialized()
    {
        // Conditions are taken from components on the same GameObject at initialization only, so
        // conditions added later are not tracked.
        foreach (var condition in GetComponents<ISelectionCondition>())
        {
            selectionConditions.Add(new SelectionConditionWrapper(condition));
        }

        if (!RecaptureOnEnable)
        {
            RecaptureTargets();
        }

        if (isActiveAndEnabled)
        {
            InitializedThenEnabled();
        }
    }

    protected override void InitializedThenEnabled()
    {
        if (RecaptureOnEnable)
        {
            RecaptureTargets();
        }

        foreach (var condition in selectionConditions)
        {
            condition.Parent = this;
        }

        combatTeam.OnCharacterSwitch += CombatTeam_OnCharacterSwitch;
        // Both teams are watched because a switch on either side can change which character is
        // present.
        targeter.TargetTeamFacade.CombatTeam.OnCharacterSwitch += CombatTeam_OnCharacterSwitch;

        UpdateTargetList();
    }

    void OnDisable()
    {
        combatTeam.OnCharacterSwitch -= CombatTeam_OnCharacterSwitch;
        targeter.TargetTeamFacade.CombatTeam.OnCharacterSwitch -= CombatTeam_OnCharacterSwitch;

        foreach (var condition in selectionConditions)
        {
            condition.Parent = null;
        }
        
        targets.UpdateElements(null);
    }

    private void RecaptureTargets()
    {
        possibleTargets.Clear();
        IEnumerable<CharacterController> allPossibleTargets = FilterTargets(conditionsForCapture);

        foreach (var condition in selectionConditions)
        {
            allPossibleTargets = allPossibleTargets.Intersect(condition.Condition.PermissibleCaptureTargets.Current);
        }

        possibleTargets.AddRange(allPossibleTargets);

        // An empty capture set leaves targets empty until the next recapture, hence the warning.
        if (possibleTargets.Count == 0)
        {
            Snitch.LogWarning("TargetSelector '" + gameObject.name + "' captured 0 possible targets! This may indicate a logic problem.");
        }
    }

    /// <summary>
    /// Lazily yields candidates: nothing is evaluated until the caller enumerates, so team state is
    /// read at that moment. With Alignment set to Either, own team members come first, then the
    /// other team.
    /// </summary>
    private IEnumerable<CharacterController> FilterTargets(TargetingConditions conditions)
    {
        // Friendly candidates come from this component's own team, and only they are checked
        // against owner; enemy candidates from the targeter's team skip the owner test.
        if (conditions.Alignment == FriendlyState.Either
            || conditions.Alignment == FriendlyState.Friendly)
        {
            foreach (var controller in AddTeamMembersIfValid(combatTeam, conditions))
            {
                bool isOwner = controller == owner;
                if (conditions.Owner != OwnerState.Either
                    &&
                    ((conditions.Owner == OwnerState.IsOwner && !isOwner)
                    || (conditions.Owner == OwnerState.IsNotOwner && isOwner)))
                {
                    continue;
                }

                yield return controller;
            }
        }

        if (conditions.Alignment == FriendlyState.Either
            || conditions.Alignment == FriendlyState.NotFriendly)
        {
            foreach (var controller in AddTeamMembersIfValid(targeter.TargetTeamFacade.CombatTeam, conditions))
            {
                yield return controller;
            }
        }
    }

    private IEnumerable<CharacterController> AddTeamMembersIfValid(ICombatTeam team, TargetingConditions conditions)
    {
        foreach(var controller in team.GetAllCharacterControllers())
        {
            // Present means the controller is the team's current character. Example with the
            // default conditions: only the opposing team's current character is yielded, and only
            // if it is alive.
            bool isPresent = team.CurrentCharacterSystem == controller;
            if (conditions.Presence != PresentState.Either
                && (conditions.Presence == PresentState.Present && !isPresent 
                || conditions.Presence == PresentState.NotPresent && isPresent))
            {
                continue;
            }

            bool isAlive = !(controller.CombatCharacterInstance.IsCharacterDead());
            if (conditions.Status != LifeState.Either
                && (conditions.Status == LifeState.Alive && !isAlive
                || conditions.Status == LifeState.NotAlive && isAlive))
            {
                continue;
            }

            yield return controller;
        }
    }

    private void CombatTeam_OnCharacterSwitch(CharacterController characterSwitchedFrom, CharacterController characterSwitchTo, CharacterSwitchReason reason)
    {
        UpdateTargetList();        
    }

    private void UpdateTargetList()
    {
        IEnumerable<CharacterController> validTargets = FilterTargets(conditionsForActiveTargeting);

        foreach (var condition in selectionConditions)
        {
            // With no conditions, the filtered set is used as it is.
            validTargets = validTargets.Intersect(condition.Condition.PermissibleActiveTargets.Current);
        }

        // Intersect keeps the order of possibleTargets and drops duplicates.
        targets.UpdateElements(possibleTargets.Intersect(validTargets));
    }
}
