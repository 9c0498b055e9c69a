/*
 * Queues combat logic sequences and runs them one at a time, but only while at least one
 * auto-process lens is open. A coroutine started in Initialized polls every frame and activates
 * the head of the queue through the combat team. It removes that item only after its promise stops
 * pending, and AbilityProcessorUpdated is raised on each enqueue and dequeue. Idle reports whether
 * that loop currently has nothing to run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DALRARA.SwitchBlade.Util.Promise;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util;
using DALRARA.SwitchBlade.Util.Lenses;

public struct CombatSequenceConfig
{
	public CharacterController characterSystem;
	public GameObject logic;
	public QueueSegmentVisualInstance visuals;
	public bool concurrent;

	public CombatSequenceConfig(CharacterController characterSystem, GameObject logic, QueueSegmentVisual visuals, bool concurrent)
	{
		this.characterSystem = characterSystem;
		this.logic = logic;
		// Null visuals stay null, so AbilityVisuals skips the item.
		if (visuals != null)
		{
			this.visuals = new QueueSegmentVisualInstance(visuals);
		}
		else
		{
			this.visuals = null;
		}
		this.concurrent = concurrent;
	}
}

public class CombatAbilityProcessor : SwitchBladeInitializableBehaviour, ICombatAbilityProcessor
{
	[SwitchBladeInject]
	private ICombatTeam combatTeam;

	private Queue<CombatSequenceConfig> combatAbilityQueue = new Queue<CombatSequenceConfig>();
	private List<Lens> autoProcessLenses = new List<Lens>();

	private bool idle = true;

	public event System.Action AbilityProcessorUpdated = () => { };

	protected override void Initialized()
	{
		base.Initialized();
		StartCoroutine(CombatAbilityProcessRoutine());
	}

	public void EnqueueCombatLogicSequence(CharacterController characterSystem, GameObject logic, QueueSegmentVisual visuals, bool concurrent = false)
	{
		// A null controller means the team's current character at enqueue time.
		if (characterSystem == null)
		{
			characterSystem = combatTeam.CurrentCharacterSystem;
		}
		var queueItem = new CombatSequenceConfig(characterSystem, logic, visuals, concurrent);
		combatAbilityQueue.Enqueue(queueItem);

		AbilityProcessorUpdated();
	}

	public Lens RequestAutoProcessLens()
	{
		var autoProcessLens = new Lens();
		autoProcessLenses.Add(autoProcessLens);
		autoProcessLens.Always(() =>
		{
			autoProcessLenses.Remove(autoProcessLens);
		});

		// Marks the processor busy at once when work is queued, so a caller checking Idle straight
		// after taking the lens does not see true before the coroutine's next frame.
		if (HasAbilities())
		{
			idle = false;
		}

		return autoProcessLens;
	}

	private IEnumerator CombatAbilityProcessRoutine()
	{
		while (true)
		{
			while (autoProcessLenses.Count == 0 || !HasAbilities())
			{
				idle = true;
				yield return null;
			}
			idle = false;

			var abilityPromise = ProcessNextAbility();

			while (abilityPromise.IsPending())
			{
				yield return null;
			}

            // The item stays at the head while it runs, so HasAbilities and AbilityVisuals still
            // include it until here.
            combatAbilityQueue.Dequeue();
			AbilityProcessorUpdated();

			if (!HasAbilities())
			{
                idle = true;
			}
		}
	}

	public IPromise ProcessNextAbility()
	{
        if (HasAbilities())
		{
            var combatSequenceItem = combatAbilityQueue.Peek();
			return combatTeam.ActivateCombatSequence(combatSequenceItem);
		}
		return new Deferred().Resolve();
    }

	public bool HasAbilities()
	{
		return combatAbilityQueue.Count > 0;
	}

	public bool Idle
	{
		get
		{
			return idle;
		}
	}

	public IEnumerable<QueueSegmentVisualInstance> AbilityVisuals
	{
		get { return combatAbilityQueue.Where(x => x.visuals != null).Select(x => x.visuals); }
	}
}
