/*
 * Queues attacks made of damage types and a tile count, then plays them one by one as punch
 * segments against the character's target. AddAttack refuses attacks once the queue reaches
 * MaxAttacks and starts the StartAttackSequence coroutine only when the system is Idle. The
 * sequence plays a start segment, waits until LockAttacks clears, then for each queued attack
 * either shows a dodge or deals damage, plays a punch-out and dequeues the attack. Each punch also
 * raises the events, speeds up the character and eases the camera zoom in. MaxAttacks comes from a
 * character stat, doubled in mayhem and scaled by the combo-limit distortion, and CheckMaxCombo
 * keeps AtMaxAttack in step whenever the queue count, the distortion or the mayhem state changes.
 */
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util;
using DALRARA.SwitchBlade.Util.Lenses;
using DALRARA.SwitchBlade.Util.Promise;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;


/// <summary>
/// One queued hit: the damage types it may deal, the tile count that scales its damage, and a fresh
/// Guid that identifies it in the queue visuals.
/// </summary>
public struct Attack
{
    public IEnumerable<DamageType> damageType;
    public int tiles;
    public Guid id;

    /// <summary>
    /// Wraps the single type in a one-element array, so single-type and multi-type attacks are read
    /// the same way.
    /// </summary>
    public Attack(DamageType damageType, int tiles)
    {
        this.damageType = new DamageType[] { damageType };
        this.tiles = tiles;
        id = Guid.NewGuid();
    }

    /// <summary>
    /// The sequence is stored as given and needs at least one element, because GetQueueVisualizer
    /// reads its first type for the icon.
    /// </summary>
    public Attack(IEnumerable<DamageType> damageType, int tiles)
    {
        this.damageType = damageType;
        this.tiles = tiles;
        id = Guid.NewGuid();
    }
}

/// <summary>
/// Result of CalculateDamageInformation: the winning damage type and the damage it deals.
/// </summary>
public struct DamageInformation
{
    public DamageType damageType;
    public int damage;

    public DamageInformation(DamageType damageType, int damage)
    {
        this.damageType = damageType;
        this.damage = damage;
    }
}

public class AttackRhythmSystem : SwitchBladeInitializableBehaviour, IRhythmSystemInformationProvider
{
    /// <summary>
    /// Idle means no sequence coroutine is running, and AddAttack starts a new one only from Idle.
    /// Charging covers the start segment and Attacking covers the punch loop.
    /// </summary>
    private enum AttackRhythmState
    {
        Idle,
        Charging,
        Attacking
    }

    private Deferred attackSequenceFinished;
    private AttackRhythmState state;

    public GameObject PunchInStart;
    public GameObject PunchIn;
    public GameObject PunchOut;
    public GameObject PunchOutFinale;


    /// <summary>
    /// Each event starts with an empty handler, so it can be raised without a null check even when
    /// nothing has subscribed.
    /// </summary>
    public event System.Action AttackAdded = () => { };
    public event System.Action AttackRemoved = () => { };
    public event System.Action OnAttackRhythmSystemSequenceFinished = () => { };

    /// <summary>
    /// Raised after each attack leaves the queue, with the number of attacks still queued.
    /// </summary>
    public event System.Action<int> OnAttackFinishedWithAttacksLeft = (a) => { };

    [SwitchBladeInject]
    private CharacterController characterSystem;

    [SwitchBladeInject]
    private CharacterSpeedSystem characterSpeedSystem;

    [SwitchBladeInject]
    private EnvironmentManager environmentManager;

    [SwitchBladeInject]
    private IInstantiator instantiator;

    [SwitchBladeInject]
    private QueueSegmentHelper queueSegmentHelper;

    [SwitchBladeInject]
    private ICombatColourIconMapper combatColourIconMapper;

    [SwitchBladeInject]
    private ICombatTeam combatTeam;

    [SwitchBladeInject]
    private MayhemSystem mayhemSystem;

    public float BaseChargeTime = 20.0f;
    /// <summary>
    /// Number of punches over which the camera zoom eases from 0 to full. With 30, punch 15 gives
    /// sin(0.5·π/2) ≈ 0.71.
    /// </summary>
    [SerializeField]
    private int hitsToFullZoomIn = 30;

    /// <summary>
    /// Multiplier applied in MaxAttacks. It is read from the current character's stat bag in
    /// Initialized.
    /// </summary>
    private Stat<float, float> comboLimitDistortion;

    /// <summary>
    /// FIFO of pending attacks. The attack being played stays at the head until its punch-out
    /// finishes, so Count includes the attack in progress.
    /// </summary>
    private Queue<Attack> attackQueue = new Queue<Attack>();

    /// <summary>
    /// Mirrors attackQueue.Count for observers and is set after every enqueue, dequeue or clear.
    /// Its change event also drives CheckMaxCombo.
    /// </summary>
    private ObservableStruct<int> attacksInQueue = new ObservableStruct<int>(0);

    /// <summary>
    /// Any lens held here makes LockAttacks true and holds the sequence before the punch loop.
    /// </summary>
    private LensManager<Lens> lockAttackAnimationLenses = new LensManager<Lens>();

    /// <summary>
    /// LockAttacks stays true while no lens exists here, so the punch loop starts only once someone
    /// holds a run lens, such as the turn controller during execute.
    /// </summary>
    private LensManager<Lens> runAttackAnimationLenses = new LensManager<Lens>();

    private ObservableStruct<bool> atMaxAttacks = new ObservableStruct<bool>(false);

    protected override void Initialized()
    {
        base.Initialized();

        // Only the distortion is stored here, so MaxAttacks picks up its current value on every
        // read.
        comboLimitDistortion = combatTeam.CurrentCharacterSystem.CombatCharacterInstance.StatBag.ComboLimitDistortion;

        comboLimitDistortion.OnValueChanged += CheckMaxCombo;
        attacksInQueue.OnValueChanged += CheckMaxCombo;
        mayhemSystem.MayhemState.OnValueChanged += CheckMaxCombo;
    }

    /// <summary>
    /// Uses an exact equality test. With MaxAttacks 10 and 10 queued the flag is true, but if
    /// mayhem ends and the limit drops to 5 while 10 are still queued, the flag goes false.
    /// </summary>
    private void CheckMaxCombo()
    {
        if (attacksInQueue.Current == MaxAttacks)
        {
            atMaxAttacks.UpdateValue(true);
            Debug.Log("MaxCombo");
        }
        else
        {
            atMaxAttacks.UpdateValue(false);
        }
    }

    public Lens RequestLockAttackAnimationLens()
    {
        return lockAttackAnimationLenses.CreateLens();
    }

    public Lens RequestRunAttackAnimationLens()
    {
        return runAttackAnimationLenses.CreateLens();
    }

    /// <summary>
    /// A single coroutine runs through both phases and empties the whole queue, including attacks
    /// added while it runs, because the loop checks Count again on every pass.
    /// </summary>
    private IEnumerator StartAttackSequence()
    {
        state = AttackRhythmState.Charging;
        // The prefab instance serves only to build the segment, and it is destroyed straight
        // after.
        GameObject queueSegmentCreatorPrefab = instantiator.InstantiatePrefab(this.PunchInStart);
        QueueSystemSegment newQueueSegment = queueSegmentHelper.CreateQueueSegmentFromGameObject(queueSegmentCreatorPrefab, 0);
        GameObject.Destroy(queueSegmentCreatorPrefab);

        characterSystem.PerformCommand(newQueueSegment);
        while (LockAttacks) yield return null;
        yield return null;
        // While the start segment is still pending, any finishable segment in its queue is
        // finished at once. Only the branch that cannot finish a segment waits a frame.
        while (newQueueSegment.SegmentFinished.IsPending())
        {
            if (newQueueSegment.Queue.CurrentQueueSegment != null && newQueueSegment.Queue.CurrentQueueSegment is IFinishableQueueSegment)
            {
                (newQueueSegment.Queue.CurrentQueueSegment as IFinishableQueueSegment).FinishSegment();
            }
            else { yield return null; }

        }

        // The first punch skips PunchIn because PunchInStart has already played.
        int punchNumber = 1;
        Snitch.Log("Starting Punch Loop");
        state = AttackRhythmState.Attacking;

        var speedLens = characterSpeedSystem.RequestSpeedChangeLens(0);
        var environmentZoomLens = environmentManager.CurrentCombatEnvironmentFacade.Current.CombatEnvironmentCameraController.RequestZoomLens(0, 0);

        // Punches begin at speed 2 and go up by one per punch, with 14 as the top speed.
        speedLens.SpeedValue = 2;

        while (attackQueue.Count > 0)
        {
            Attack attack = attackQueue.Peek();
            state = AttackRhythmState.Attacking;

            if (punchNumber != 1) { characterSystem.PerformCommandFromCache(this.PunchIn); }

            // The chance is clamped to 1. The >= 1 test guarantees a dodge even if Random.value
            // returns exactly 1. With a chance of 0.25, about a quarter of the hits show the dodge
            // status instead of dealing damage.
            float dodgeChance = Mathf.Min(1, characterSystem.characterSystemTargeter.Target.CombatCharacterInstance.StatBag.DodgeChance.Current);

            float rnd = UnityEngine.Random.value;

            IQueueSegment queueSegment;
            if (dodgeChance >= 1 || rnd < dodgeChance)
            {
                queueSegment = instantiator.Instantiate<DisplayStatusEffectSegment>(
                    new object[] { "battle_status_dodge", characterSystem.characterSystemTargeter.Target, new QueueSegmentInfo(false, true, false, 1) });
            }
            else
            {
                DamageInformation damage = CalculateDamageInformation(attack);
                queueSegment = instantiator.Instantiate<DealDamageSegment>(new object[] { damage.damageType, damage.damage, new QueueSegmentInfo(false, true, false, 1) });
            }

            characterSystem.PerformCommand(queueSegment);

            IQueueSegmentLifetime punchout = null;
            // A Count of 1 means this is the last attack, because the head is still queued. The
            // speed drops back to 1 and the finale punch-out plays instead.
            if (attackQueue.Count == 1)
            {
                speedLens.SpeedValue = 1;
                punchout = characterSystem.PerformCommandFromCache(PunchOutFinale);
            }
            else
            {
                punchout = characterSystem.PerformCommandFromCache(PunchOut);
            }

            while (punchout.SegmentFinished.IsPending()) yield return null;

            // The guard is there because ClearAllAttacks may have emptied the queue while the
            // punch-out was playing.
            if (attackQueue.Count > 0) attackQueue.Dequeue();
            AttackRemoved();
            attacksInQueue.UpdateValue(attackQueue.Count);
            OnAttackFinishedWithAttacksLeft(attackQueue.Count);
            if (speedLens.SpeedValue < 14) speedLens.SpeedValue += 1;

            // Zoom follows a sine ease-out. Punch 1 of 30 gives about 0.05, and from punch 30 on
            // it stays at 1.
            var t = 1.0f;
            if (punchNumber < hitsToFullZoomIn)
            {
                t = punchNumber / (float)hitsToFullZoomIn;
                t = Mathf.Sin(t * Mathf.PI * 0.5f); //Easeout
            }
            environmentZoomLens.ZoomAmountNormalized = Mathf.Lerp(0, 1, t);

            punchNumber++;
        }

        // Releasing both lenses ends the speed and zoom changes. Going back to Idle lets the next
        // AddAttack start a new sequence.
        speedLens.Finish();
        environmentZoomLens.Finish();
        OnAttackRhythmSystemSequenceFinished();
        state = AttackRhythmState.Idle;
    }

    /// <summary>
    /// Works out damage for each type as the matching colour stat times tiles, or just the tile
    /// count for any other type, and keeps the highest. A tie keeps the earlier type, and if no
    /// type beats 0 the result is Neutral with 0 damage. Example: Red stat 3, Blue stat 5 and 4
    /// tiles give 12 and 20, so the result is Blue with 20.
    /// </summary>
    public DamageInformation CalculateDamageInformation(Attack attack)
    {
        int damage = 0;
        DamageType damageType = DamageType.Neutral;

        foreach (var dType in attack.damageType)
        {
            int damageCalculated = 0;
            switch (dType)
            {
                case DamageType.Red:
                    damageCalculated = characterSystem.CombatCharacterInstance.Stats.GetStat(CharacterStatType.RedStat).TotalStatValue * attack.tiles;
                    break;
                case DamageType.Blue:
                    damageCalculated = characterSystem.CombatCharacterInstance.Stats.GetStat(CharacterStatType.BlueStat).TotalStatValue * attack.tiles;
                    break;
                case DamageType.Green:
                    damageCalculated = characterSystem.CombatCharacterInstance.Stats.GetStat(CharacterStatType.GreenStat).TotalStatValue * attack.tiles;
                    break;
                case DamageType.Purple:
                    damageCalculated = characterSystem.CombatCharacterInstance.Stats.GetStat(CharacterStatType.PurpleStat).TotalStatValue * attack.tiles;
                    break;
                default:
                    damageCalculated = attack.tiles;
                    break;
            }

            if (damageCalculated > damage)
            {
                damage = damageCalculated;
                damageType = dType;
            }
        }

        return new DamageInformation(damageType, damage);
    }

    /// <summary>
    /// An attack added at the limit is silently dropped and no event fires. When a sequence is
    /// already running, the new attack is picked up by its loop instead of starting a second
    /// coroutine.
    /// </summary>
    public void AddAttack(Attack attack)
    {
        if (attacksInQueue.Current >= MaxAttacks) { return;  }
        attackQueue.Enqueue(attack);
        AttackAdded();
        attacksInQueue.UpdateValue(attackQueue.Count);

        if (state == AttackRhythmState.Idle) this.StartCoroutine(StartAttackSequence());
    }

    /// <summary>
    /// Raises no AttackRemoved, and a running sequence stops after its current punch.
    /// </summary>
    public void ClearAllAttacks()
    {
        attackQueue.Clear();
        attacksInQueue.UpdateValue(attackQueue.Count);
    }

    private bool ChargeStarted
    {
        get
        {
            return state != AttackRhythmState.Idle;
        }
    }

    private void EndAttackCombo()
    {
        state = AttackRhythmState.Idle;
    }

    private float DischargeTime
    {
        get
        {
            return BaseChargeTime;
        }
    }

    public IObservableValue<int> AttacksInQueue
    {
        get
        {
            return attacksInQueue;
        }
    }

    public int GetNumberOfAttacks(DamageType damageType)
    {
        return attackQueue.Count(x => x.damageType.Contains(damageType));
    }

    /// <summary>
    /// Sums the tile counts, not the calculated damage, of every queued attack that includes the
    /// type.
    /// </summary>
    public int GetAmountOfDamage(DamageType damageType)
    {
        return attackQueue.Sum(x => x.damageType.Contains(damageType)? x.tiles : 0);
    }

    /// <summary>
    /// True while any lock lens exists or while no run lens exists.
    /// </summary>
    bool LockAttacks { get { return LensUtilities.AnyLensesExist(lockAttackAnimationLenses) || !LensUtilities.AnyLensesExist(runAttackAnimationLenses); } }

    /// <summary>
    /// Example: a stat of 10 becomes 20 in mayhem, and a distortion of 1.5 then makes it 30.
    /// </summary>
    int MaxAttacks { get { 
            int maxAttacks = combatTeam.CurrentCombatCharacter.Stats.GetStat(CharacterStatType.MaxAttackStat).TotalStatValue;

            if (mayhemSystem.MayhemState.Current == MayhemSystemState.mayhem)
            {
                maxAttacks *= 2;
            }

            maxAttacks = Mathf.RoundToInt(maxAttacks * comboLimitDistortion.Current);

            return maxAttacks;
        } }

    public IObservableValue<bool> AtMaxAttack { get { return atMaxAttacks; } }

    public bool HasAttacks()
    {
        return attackQueue.Count > 0;
    }

    public IEnumerable<QueueSegmentVisualInstance> GetQueueVisualizer()
    {
        // The Select is lazy, so icons come from the queue as it stands when the result is
        // enumerated. Each icon uses the attack's first damage type and is keyed by the attack id.
        return attackQueue.Select(x =>
        {
            QueueSegmentVisual v = new QueueSegmentVisual();
            Sprite iconForDamageType = combatColourIconMapper.GetIconForDamageType(x.damageType.First());
            v.Sprite = iconForDamageType;
            return new QueueSegmentVisualInstance(v, x.id);
        });
    }
}
