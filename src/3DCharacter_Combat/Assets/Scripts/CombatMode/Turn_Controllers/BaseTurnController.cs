/*
 * Runs a combat turn as four phases in a fixed order: BeginPrepare, EndPrepare, BeginExecute and
 * EndExecute. Each phase owns its own QueueSystem, to which other code can add segments.
 * PrepareTurnAction raises BeginTurn, then runs the begin-prepare phase, the subclass's
 * PrepareTurn and the end-prepare phase. ExecuteTurnAction runs the begin-execute phase and the
 * daze check, holds a run lens until the attack rhythm sequence finishes, then runs the subclass's
 * ExecuteTurn and the end-execute phase. Both actions return a promise that resolves after their
 * sequence and their lock-in lenses are resolved, and SkipTurn makes the sequence part resolve at
 * once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Zenject;
using DALRARA.SwitchBlade.Util.Lenses;
using DALRARA.SwitchBlade.Util.Promise;
using DALRARA.SwitchBlade;
using UnityEngine;

public abstract class BaseTurnController : SwitchBladeInitializableBehaviour, ICombatTurnController
{
    [SwitchBladeInject]
    public ICombatAbilityProcessor abilityProcessor;

    public event Action BeginTurn = () => { };
    public event Action EndTurn = () => { };

    [SwitchBladeInject]
    public ICombatTeam ControlledTeam
    {
        get;
        private set;
    }

    private TurnPhase beginPreparePhase;
    private TurnPhase endPreparePhase;
    private TurnPhase beginExecutePhase;
    private TurnPhase endExecutePhase;

    /// <summary>
    /// This accessor and the other phase accessors below call Initialize before reading the field
    /// they return.
    /// </summary>
    public ICombatTurnControllerPhase BeginPreparePhase
    {
        get
        {
            Initialize();
            return beginPreparePhase;
        }
    }

    public ICombatTurnControllerPhase EndPreparePhase
    {
        get
        {
            Initialize();
            return endPreparePhase;
        }
    }

    public ICombatTurnControllerPhase BeginExecutePhase
    {
        get
        {
            Initialize();
            return beginExecutePhase;
        }
    }

    public ICombatTurnControllerPhase EndExecutePhase
    {
        get
        {
            Initialize();
            return endExecutePhase;
        }
    }

    /// <summary>
    /// Read-only list holding the phases in the order a turn runs them.
    /// </summary>
    private IList<ICombatTurnControllerPhase> phases;
    /// <summary>
    /// Starts at BeginPrepare. ExecutePhaseSegment moves it on after each phase's queue stops, and
    /// after EndExecute it wraps back to BeginPrepare.
    /// </summary>
    private ICombatTurnControllerPhase currentOrNextAvailablePhase;

    public ICombatTurnControllerPhase CurrentOrNextAvailablePhase
    {
        get
        {
            Initialize();
            return currentOrNextAvailablePhase;
        }
    }
    /// <summary>
    /// When true, PrepareTurnAction and ExecuteTurnAction skip their sequences and resolve at once.
    /// Subclasses set it, as AITurnController does after a character switch.
    /// </summary>
    protected bool SkipTurn;

    protected override void Initialized()
    {
        beginPreparePhase = new TurnPhase()
        {
            Type = TurnPhaseType.BeginPrepare,
            CombatTurnController = this
        };

        endPreparePhase = new TurnPhase()
        {
            Type = TurnPhaseType.EndPrepare,
            CombatTurnController = this
        };

        beginExecutePhase = new TurnPhase()
        {
            Type = TurnPhaseType.BeginExecute,
            CombatTurnController = this
        };

        endExecutePhase = new TurnPhase()
        {
            Type = TurnPhaseType.EndExecute,
            CombatTurnController = this
        };

        phases = new List<ICombatTurnControllerPhase>
        {
            beginPreparePhase,
            endPreparePhase,
            beginExecutePhase,
            endExecutePhase
        }.AsReadOnly();

        currentOrNextAvailablePhase = beginPreparePhase;
    }

    /// <summary>
    /// A phase owns a QueueSystem and raises OnPhaseBegin before that queue runs, so handlers can
    /// still add segments that will play in the same phase.
    /// </summary>
    public class TurnPhase : ICombatTurnControllerPhase
    {
        public ICombatTurnController CombatTurnController
        {
            get;
            set;
        }

        public QueueSystem QueueSystem = new QueueSystem(false);

        IQueueSystem ICombatTurnControllerPhase.QueueSystem
        {
            get
            {
                return QueueSystem;
            }
        }

        public TurnPhaseType Type
        {
            get;
            set;
        }

        public event Action<ICombatTurnControllerPhase> OnPhaseBegin;

        public void AddSegmentToQueueSystem(IQueueSegment queueSegment)
        {
            QueueSystem.AddQueueSegment(queueSegment);
        }

        public void DispatchPhaseBeginEvent()
        {
            // The null check is needed because, unlike BeginTurn and EndTurn, this event has no
            // empty default handler.
            if (OnPhaseBegin != null)
            {
                OnPhaseBegin(this);
            }
        }
    }

    /// <summary>
    /// Raises the phase's begin event and waits delayIfActions only when the queue holds segments.
    /// It then runs the queue until nothing is running and stops it. Afterwards it holds an
    /// auto-process lens on the ability processor and waits, for at least one frame, until the
    /// processor is Idle.
    /// </summary>
    IEnumerator ExecutePhaseSegment(TurnPhase phaseSegment, TurnPhase nextSegment, float delayIfActions = 0)
    {
        phaseSegment.DispatchPhaseBeginEvent();
        if (phaseSegment.QueueSystem.RemainingSegments.Count > 0 && delayIfActions > 0)
        {
            yield return new WaitForSeconds(delayIfActions);
        }
        phaseSegment.QueueSystem.Run();
        while (phaseSegment.QueueSystem.IsRunningAnySegments.Current)
        {
            yield return null;
        }
        phaseSegment.QueueSystem.Stop();

        currentOrNextAvailablePhase = nextSegment;

        var combatAbilityProcessLens = abilityProcessor.RequestAutoProcessLens();

        yield return null;

        while (!abilityProcessor.Idle)
        {
            yield return null;
        }

        combatAbilityProcessLens.Finish();
    }

    IEnumerator ExecutePrepareSequence(Deferred resolveWhenFinish)
    {
        yield return StartCoroutine(ExecutePhaseSegment(beginPreparePhase, endPreparePhase));
        yield return StartCoroutine(PrepareTurn());
        yield return StartCoroutine(ExecutePhaseSegment(endPreparePhase, beginExecutePhase));
        resolveWhenFinish.Resolve();
    }

    IEnumerator ExecuteTurnSequence(Deferred resolveWhenFinished)
    {
        yield return StartCoroutine(ExecutePhaseSegment(beginExecutePhase, endExecutePhase));
        // The check passes at about the rate of DazeChance; for 0.2, roughly one execute in five
        // clears all queued attacks and shows the daze status.
        float dazeCheck = UnityEngine.Random.Range(0.0f, 1.0f);

        if (dazeCheck < ControlledTeam.CurrentCombatCharacter.StatBag.DazeChance.Current)
        {
            ControlledTeam.CurrentCharacterSystem.AttackRhythmSystem.ClearAllAttacks();
            CharacterController character = ControlledTeam.CurrentCharacterSystem;
            character.healthNumberManager.DisplayStatus("status_daze", character);
        }

        // Holding a run lens is what lets AttackRhythmSystem leave its LockAttacks wait and start
        // punching.
        var runAttackAnimationLens = ControlledTeam.CurrentCharacterSystem.AttackRhythmSystem.RequestRunAttackAnimationLens();

        // The wait happens only when attacks are queued, because a sequence, and with it the
        // finished event, only exists once an attack has been added.
        if (ControlledTeam.CurrentCharacterSystem.AttackRhythmSystem.AttacksInQueue.Current > 0)
        {
            bool attackFinished = false;
            Action attackRhythmSystemSequenceFinishedHandler = () => { attackFinished = true; };
            ControlledTeam.CurrentCharacterSystem.AttackRhythmSystem.OnAttackRhythmSystemSequenceFinished += attackRhythmSystemSequenceFinishedHandler;
            while (!attackFinished) yield return null;
            ControlledTeam.CurrentCharacterSystem.AttackRhythmSystem.OnAttackRhythmSystemSequenceFinished -= attackRhythmSystemSequenceFinishedHandler;
        }

        yield return null;

        // Releasing the run lens makes LockAttacks true again, so attacks added during prepare
        // wait for the next execute.
        runAttackAnimationLens.Finish();

        yield return StartCoroutine(ExecuteTurn());
        // The end-execute phase pauses 0.5 s before running only if it has segments, and it sets
        // the next phase back to BeginPrepare.
        yield return StartCoroutine(ExecutePhaseSegment(endExecutePhase, beginPreparePhase, 0.5f));
        resolveWhenFinished.Resolve();
    }

    public IPromise ExecuteTurnAction()
    {
        Deferred executeActionDeferred;
        if (SkipTurn)
        {
            executeActionDeferred = new Deferred();
            executeActionDeferred.Resolve();
        }
        else
        {
            executeActionDeferred = new Deferred();
            StartCoroutine(ExecuteTurnSequence(executeActionDeferred));
        }

        Deferred postExecuteActionDeferred = new Deferred();

        // The caller's promise resolves only after the lock-in execute lenses have resolved, and
        // EndTurn is raised after that promise resolves.
        executeActionDeferred.Then(() => LensUtilities.LensesResolved(lockInExecuteTurnLenses))
            .Done(() =>
            {
                postExecuteActionDeferred.Resolve();
                EndTurn();
            });

        return postExecuteActionDeferred;
    }

    public IPromise PrepareTurnAction()
    {
        // BeginTurn is raised even when the turn is skipped.
        BeginTurn();
        Deferred prepareActionDeferred;
        if (SkipTurn)
        {
            prepareActionDeferred = new Deferred();
            prepareActionDeferred.Resolve();
        }
        else
        {
            prepareActionDeferred = new Deferred();
            StartCoroutine(ExecutePrepareSequence(prepareActionDeferred));
        }

        Deferred postPrepareTurnDeferred = new Deferred();

        prepareActionDeferred.Then(() => LensUtilities.LensesResolved(lockInPrepareTurnLenses))
            .Done(() =>
            {
                postPrepareTurnDeferred.Resolve();
            });

        return postPrepareTurnDeferred;
    }

    /// <summary>
    /// A lens from here holds back the promise from ExecuteTurnAction until LensesResolved
    /// completes for this manager. The prepare lens below does the same for PrepareTurnAction.
    /// </summary>
    public Lens RequestLockInExecuteTurnLens()
    {
        return lockInExecuteTurnLenses.CreateLens();
    }

    public Lens RequestLockInPrepareTurnLens()
    {
        return lockInPrepareTurnLenses.CreateLens();
    }

    LensManager<Lens> lockInPrepareTurnLenses = new LensManager<Lens>();
    LensManager<Lens> lockInExecuteTurnLenses = new LensManager<Lens>();
    LensManager<Lens> lockAttackLenses = new LensManager<Lens>();
    Lens lockAttacks = new Lens();

    public abstract IPromise BeginTurnInitialization();

    public abstract IPromise EndTurnFinalization();

    protected abstract IEnumerator ExecuteTurn();
    protected abstract IEnumerator PrepareTurn();

    public IList<ICombatTurnControllerPhase> AllPhases
    {
        get
        {
            Initialize();
            return phases;
        }
    }
}
