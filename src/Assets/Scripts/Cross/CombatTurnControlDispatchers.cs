/*
 * Turns combat events into BaseDispatcher dispatches: battle start and end, turn begin and end,
 * round start and end filtered by round number and team, and damage taken. EnableBasedOnWeaponTier
 * toggles its GameObject by star tier, and Priority converts a serialized ScriptableObject to an
 * int. The battle and round dispatchers subscribe in Initialized, while the turn and damage
 * dispatchers subscribe in InitializedThenEnabled and unsubscribe in OnDisable. TurnPhaseSequencer
 * watches the EnqueueAt phase of each team that matches its targets or owner. When such a phase
 * begins, or when it is enabled inside the EnqueueAt-to-DispatchAt window, it adds a combat
 * sequence segment to the DispatchAt phase of that same turn controller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALRARA.SwitchBlade;
using UnityEngine;


/// <summary>
/// On each battle end event, dispatches only when the winning team's TeamType equals forTeamType,
/// so the other side winning produces no dispatch.
/// </summary>
public class BattleEndDispatcher : BaseDispatcher
{
    [SerializeField]
    private TeamType forTeamType;

    [SwitchBladeInject]
    private CombatDirector director;

    protected override void Initialized()
    {
        base.Initialized();

        director.OnBattleEnd += CombatDirector_OnBattleEnd;
    }

    private void CombatDirector_OnBattleEnd(ICombatTeam winningTeam)
    {
        if (winningTeam.TeamType == forTeamType)
        {
            Dispatch();
        }
    }

}


public class BattleStartDispatcher : BaseDispatcher
{
    [SwitchBladeInject]
    private CombatDirector director;

    protected override void Initialized()
    {
        base.Initialized();
        director.OnBattleStart += CombatDirector_OnBattleStart;
    }

    private void CombatDirector_OnBattleStart()
    {
        Dispatch();
    }
}


/// <summary>
/// Dispatches on each BeginTurn event of the injected turn controller. The handler is added in
/// InitializedThenEnabled and removed in OnDisable.
/// </summary>
public class BeginTurnDispatcher : BaseDispatcher
{
    [SwitchBladeInject]
    private ICombatTurnController characterTurnController;

    protected override void Initialized()
    {
        // Subscribes here only when the component is already active and enabled; otherwise this
        // method attaches nothing.
        if (isActiveAndEnabled)
        {
            InitializedThenEnabled();
        }
    }

    protected override void InitializedThenEnabled()
    {
        characterTurnController.BeginTurn += CharacterTurnController_BeginTurn;
    }

    private void OnDisable()
    {
        characterTurnController.BeginTurn -= CharacterTurnController_BeginTurn;
    }

    private void CharacterTurnController_BeginTurn()
    {
        Dispatch();
    }
}


/// <summary>
/// Sets its own GameObject's active state in Initialized from the serialized flag that matches the
/// current star tier. Both tier sources are optional injections.
/// </summary>
public class EnableBasedOnWeaponTier : SwitchBladeInitializableBehaviour
{

    [SwitchBladeInjectOptional]
    private CombatEquipmentInstance combatEquipmentInstance;

    [SwitchBladeInjectOptional]
    private IStarTierProvider menuStarTierProvider;

    [SerializeField]
    private bool tier1;

    [SerializeField]
    private bool tier2;

    [SerializeField]
    private bool tier3;

    [SerializeField]
    private bool tier4;

    [SerializeField]
    private bool tier5;

    protected override void Initialized()
    {
        // -1 marks that no tier source was found and lands in the default case, which leaves the
        // active state as it was.
        var tier = -1;

        // The menu provider takes precedence; the equipment's progress is read only when no menu
        // provider was injected.
        if (menuStarTierProvider != null)
        {
            tier = menuStarTierProvider.Current;
        }
        else if (combatEquipmentInstance != null)
        {
            tier = combatEquipmentInstance.Progress.StarTier.Current;
        }

        // Tier 3 with tier3 false deactivates the object, and tier 3 with tier3 true activates it;
        // any tier outside 1 to 5 changes nothing.
        switch (tier)
        {
            case 1:
                gameObject.SetActive(tier1);
                break;
            case 2:
                gameObject.SetActive(tier2);
                break;
            case 3:
                gameObject.SetActive(tier3);
                break;
            case 4:
                gameObject.SetActive(tier4);
                break;
            case 5:
                gameObject.SetActive(tier5);
                break;
            default:
                break;

        }
    }

}

/// <summary>
/// Works like BeginTurnDispatcher but listens to the controller's EndTurn event.
/// </summary>
public class EndTurnDispatcher : BaseDispatcher
{
    [SwitchBladeInject]
    private ICombatTurnController characterTurnController;

    protected override void Initialized()
    {
        if (isActiveAndEnabled)
        {
            InitializedThenEnabled();
        }
    }

    protected override void InitializedThenEnabled()
    {
        characterTurnController.EndTurn += CharacterTurnController_EndTurn;
    }

    private void OnDisable()
    {
        characterTurnController.EndTurn -= CharacterTurnController_EndTurn;
    }

    private void CharacterTurnController_EndTurn()
    {
        Dispatch();
    }
}


/// <summary>
/// ScriptableObject asset holding a single int, usable wherever an int is expected through the
/// implicit conversion.
/// </summary>
public class Priority : ScriptableObject
{
	[SerializeField]
	private int priority;

	public static implicit operator int(Priority dispatchPriority)
	{
		// A missing asset converts to 0. Unity's overloaded == also treats a destroyed asset as
		// null here.
		if (dispatchPriority == null)
		{
			return 0;
		}

		return dispatchPriority.priority;
	}
}


/// <summary>
/// Dispatches at the end of a turn when both the turn number and the active team match the
/// serialized settings.
/// </summary>
public class RoundEndDispatcher : BaseDispatcher
{

    [SerializeField]
    private int roundNumber;

    [SerializeField]
    private TeamType forTeamType;

    [SwitchBladeInject]
    private CombatSystem combatSystem;

    [SerializeField]
    private bool everyRoundAfter;

    protected override void Initialized()
    {
        base.Initialized();

        combatSystem.CombatTurnManager.OnTurnEnd += TurnManager_OnRoundEnd;
    }

    private void TurnManager_OnRoundEnd(ICombatTeam activeTeam, int turnNumber)
    {
        // With roundNumber 3 and everyRoundAfter false, only turn 3 passes. With everyRoundAfter
        // true, turns 3, 4, 5 and later pass, while turns 1 and 2 never do.
        if (roundNumber == turnNumber || (turnNumber >= roundNumber && everyRoundAfter))
        {
            // The team check is nested inside the round check, so both must hold before anything
            // is dispatched.
            if (activeTeam.TeamType == forTeamType)
            {
                Dispatch();
            }
        }
    }
}


/// <summary>
/// Uses the same filter as RoundEndDispatcher but on the turn manager's OnTurnStart event, with
/// repeatEverRoundAfter taking the role of everyRoundAfter.
/// </summary>
public class RoundStartDispatcher : BaseDispatcher
{

    [SerializeField]
    private int roundNumber;

    [SerializeField]
    private bool repeatEverRoundAfter;

    [SerializeField]
    private TeamType forTeamType;

    [SwitchBladeInject]
    private CombatSystem combatSystem;

	protected override void Initialized()
	{
        base.Initialized();

        combatSystem.CombatTurnManager.OnTurnStart += TurnManager_OnRoundStart;
	}

    private void TurnManager_OnRoundStart(ICombatTeam activeTeam, int turnNumber)
    {
        if (roundNumber == turnNumber || (repeatEverRoundAfter && roundNumber <= turnNumber))
        {
            if (activeTeam.TeamType == forTeamType)
            {
                Dispatch();
            }
        }
    }
}


/// <summary>
/// While enabled, forwards each damage event from the injected CharacterController, passing its
/// DamageResult to Dispatch wrapped in a BasicActionResponse.
/// </summary>
public class TakenDamageDispatcher : BaseDispatcher
{
    [SwitchBladeInject]
    private CharacterController characterSystem;

    protected override void Initialized()
    {
        if (isActiveAndEnabled)
        {
            InitializedThenEnabled();
        }
    }

    protected override void InitializedThenEnabled()
    {
        characterSystem.OnCharacterTakesDamage += CharacterSystem_OnCharacterTakesDamage;
    }

    private void OnDisable()
    {
        characterSystem.OnCharacterTakesDamage -= CharacterSystem_OnCharacterTakesDamage;
    }

    private void CharacterSystem_OnCharacterTakesDamage(CharacterController.DamageResult result)
    {
        Dispatch(new BasicActionResponse<CharacterController.DamageResult>(result));
    }
}


public class TurnPhaseSequencer : SwitchBladeInitializableBehaviour
{
    [SerializeField]
    private bool EnqueueInVisualizer = true;

    [SwitchBladeInject]
    private CombatSystem combatSystem;

    [SwitchBladeInject]
    // The ICombatTeam who owns the phases
    private ICombatTeam ownerTeam;

    [SwitchBladeInject]
    private CharacterController owner;

    [SwitchBladeInject]
    private ICharacterControllerTargeter targeter;

    [SwitchBladeInject]
    // If targetSelector is not set, this will be used to 
    // determine when to activate the compponenets
    private ICombatTurnController ownerTurnController;

    [SerializeField, DALRARA.SwitchBlade.Util.ScriptableObject("Assets")]
    // Relative priority among all items with the same EnqueueAt and DispatchAt
    // values. 
    private Priority priority;

    [SerializeField]
    // Stores CharacterController's that we need to check for.
    private TargetSelector targetSelector;

    [SerializeField]
    //What time of dispatch mode do we want to use?
    //DispatchOnTargetPhase means to dispatch based on the target
    //DispatchOnOwnersPhase will instead dispatch based on the owner.
    private PhaseDispatchMode dispatchMode;


    [SerializeField]
    // At what time during combat should this enqueue?
    private TurnPhaseType EnqueueAt = TurnPhaseType.EndExecute;

    [SerializeField]
    // At what time during combat should this perform the
    // action referenced by this attribute?
    private TurnPhaseType DispatchAt = TurnPhaseType.EndExecute;

    [SwitchBladeInjectOptional]
    // For visualizing segments in the run queue visualizer.
    private QueueSegmentVisual visual;

    /// <summary>
    /// Holds the EnqueueAt phases whose OnPhaseBegin is currently handled. RefreshTargetPhases
    /// rebuilds it, and ClearTargetPhases unsubscribes and empties it.
    /// </summary>
    private List<ICombatTurnControllerPhase> targetPhases = new List<ICombatTurnControllerPhase>();

    protected override void Initialized()
    {
        if (isActiveAndEnabled)
        {
            InitializedThenEnabled();
        }
    }

    protected override void InitializedThenEnabled()
    {
        ICombatTurnControllerPhase validPhase;

        // Covers being enabled partway through a turn. If the current or next available phase
        // already lies between EnqueueAt and DispatchAt, a segment is enqueued now instead of
        // waiting for a later EnqueueAt phase to begin.
        if (CheckIsTargetPhase(out validPhase))
        {
            Enqueue(validPhase);
        }

        RefreshTargetPhases();

        if (targetSelector != null)
        {
            // A change in valid targets can move the targets between teams, so the watched phases
            // are recomputed on every change.
            targetSelector.CurrentValidTargets.OnValueChanged += RefreshTargetPhases;
        }
    }

    private void OnDisable()
    {
        ClearTargetPhases();

        if (targetSelector != null)
        {
            targetSelector.CurrentValidTargets.OnValueChanged -= RefreshTargetPhases;
        }
    }

    /// <summary>
    /// Clearing before rebuilding keeps repeated refreshes from stacking duplicate OnPhaseBegin
    /// handlers on the same phase.
    /// </summary>
    private void RefreshTargetPhases()
    {
        ClearTargetPhases();

        IEnumerable<CharacterController> targets;

        if (targetSelector != null)
        {
            targets = targetSelector.CurrentValidTargets.Current;
        }
        else
        {
            // Without a target selector, the targeter's single current target is the only
            // character considered.
            targets = new []{targeter.Target};
        }

        // Each team is checked on its own, so zero, one or both EnqueueAt phases may end up
        // watched. In target mode, targets on both teams select both phases.
        var leftTeamPhaseToWait = GetScheduledPhase(combatSystem.LeftTeamFacade, targets);
        var rightTeamPhaseToWait = GetScheduledPhase(combatSystem.RightTeamFacade, targets);

        if (leftTeamPhaseToWait != null)
        {
            targetPhases.Add(leftTeamPhaseToWait);
        }

        if (rightTeamPhaseToWait != null)
        {
            targetPhases.Add(rightTeamPhaseToWait);
        }

        foreach (var phase in targetPhases)
        {
            phase.OnPhaseBegin += OnTargetPhaseBegins;
        }
    }

    private void ClearTargetPhases()
    {
        foreach (var phase in targetPhases)
        {
            phase.OnPhaseBegin -= OnTargetPhaseBegins;
        }

        targetPhases.Clear();
    }

    private ICombatTurnControllerPhase GetScheduledPhase(TeamFacade team, IEnumerable<CharacterController> characters)
    {
        // True when at least one of the given characters belongs to this team.
        var hasTargetCharactersInTeam = characters.Intersect(team.CombatTeam.GetAllCharacterControllers()).Any();

        // Compares two bools. In DispatchOnTargetPhase mode a team is picked when it holds a
        // target; in any other mode it is picked when it holds none. First throws if that team's
        // controller has no phase of type EnqueueAt.
        if ((dispatchMode == PhaseDispatchMode.DispatchOnTargetPhase) == hasTargetCharactersInTeam)
        {
            return team.CharacterTurnControl.AllPhases.First(o => o.Type == EnqueueAt);
        }

        return null;
    }

    /// <summary>
    /// Reports whether the phase in progress already lies inside the window between EnqueueAt and
    /// DispatchAt. Through validPhase it also returns the phase to enqueue against.
    /// </summary>
    private bool CheckIsTargetPhase(out ICombatTurnControllerPhase validPhase)
    {
        validPhase = null;

        ICombatTurnController controller = null;
        if (targetSelector != null)
        {
            // Target Selector mode:
            // we're interested based on what the target phases are.
            // validPhase -> currentPhase if we're in the right place

            var team = combatSystem.CombatTurnManager.ActiveTeamFacade;
            // Only the active team is examined here, and dispatchMode plays no part. That team's
            // controller is used when it holds any current valid target.
            var hasTargets = targetSelector.CurrentValidTargets.Current.Intersect(team.CombatTeam.GetAllCharacterControllers())
                .Any();

            if (hasTargets)
            {
                controller = team.CharacterTurnControl;
            }

        }
        else
        {
            //Owner Mode:
            //we're interested based on what the owners phases are.
            //validPhase -> currentPhase if we're in the right place
            var isTargetPhase =
                (dispatchMode == PhaseDispatchMode.DispatchOnTargetPhase) !=
                   ((ICombatTeam)ownerTeam == combatSystem.CombatTurnManager.ActiveTeamFacade.CombatTeam);

            // isTargetPhase is true in DispatchOnTargetPhase mode while the owner's team is not
            // the active one, and in other modes while it is. In both cases the owner's own turn
            // controller is used.
            if (isTargetPhase)
            {
                controller = ownerTurnController;
            }

        }

        if (controller != null)
        {

            // validPhase is set even when the method goes on to return false; the caller reads it
            // only after a true result.
            validPhase = controller.CurrentOrNextAvailablePhase;

            // Pairs each phase with its position in AllPhases so that phase types can be compared
            // by their order in the turn.
            var phases = controller.AllPhases.Select((o, i) => new { phase = o, index = i });

            var enqueAtIndex  = phases.First(o => o.phase.Type == EnqueueAt).index;
            var dispatchAtIndex  = phases.First(o => o.phase.Type == DispatchAt).index;
            // Each First throws if this controller has no phase of the requested type.
            var currentIndex = phases.First(o => o.phase.Type == controller.CurrentOrNextAvailablePhase.Type).index;
            

            // The window is inclusive and does not depend on which end comes first. With EnqueueAt
            // at index 1 and DispatchAt at index 3, current indices 1, 2 and 3 pass; with the two
            // swapped, the same indices pass.
            if (enqueAtIndex <= dispatchAtIndex)
            {
                return currentIndex >= enqueAtIndex && currentIndex <= dispatchAtIndex;
            }
            else
            {
                return currentIndex >= dispatchAtIndex && currentIndex <= enqueAtIndex;
            }

        }

        return false;
    }

    /// <summary>
    /// Each begin of a watched EnqueueAt phase adds one more segment, so a phase that begins twice
    /// enqueues twice.
    /// </summary>
    private void OnTargetPhaseBegins(ICombatTurnControllerPhase phase)
    {
        Enqueue(phase);
    }

    private void Enqueue(ICombatTurnControllerPhase phase)
    {
        // The segment goes to the DispatchAt phase of the controller that owns the triggering
        // phase, which need not be the owner's controller.
        var phaseToAddTo = phase.CombatTurnController.AllPhases.First(o => o.Type == DispatchAt);

        QueueSegmentVisual segmentVisual = null;

        // visual is an optional injection, so segmentVisual can remain null even when
        // EnqueueInVisualizer is true.
        if (EnqueueInVisualizer)
        {
            segmentVisual = visual;
        }

        // The owner team generates the segment for owner and this GameObject.
        var segment = ownerTeam.GenerateCombatSequenceSegment(new CombatSequenceConfig(owner, gameObject, segmentVisual, false));
        
        phaseToAddTo.AddSegmentToQueueSystem(segment);
    }
}
