/*
 * Assigns each requested lens a combat location slot: at most one lens gets InBattle, and every
 * other lens gets a running index within Support or OutOfBattle. RequestLens creates a lens
 * through the LensManager, stores its target location and priority, recomputes, and registers
 * UpdateStack with the lens's Always hook. UpdateTargetLocation on a lens triggers the same
 * recomputation when something changes. UpdateStack writes each result into the lens's observable
 * value, which callers read through ICombatLocationLens.
 */
using DALRARA.SwitchBlade.Util;
using DALRARA.SwitchBlade.Util.Lenses;
using System.Linq;
using UnityEngine;

public class CombatLocationSystem {

	public CombatLocationSystem() { }

	LensManager<CombatLocationLens> lenses = new LensManager<CombatLocationLens>();

	public ICombatLocationLens RequestLens(CharacterSystemLocation location, int priority) {
		CombatLocationLens lens = lenses.CreateLens();
		lens.Parent = this;
		lens.TargetPriority = priority;
		lens.TargetLocation = location;
		lens.Parent = this;
		// Recomputing before registering the hook gives the new lens its location at once.
		UpdateStack();

		lens.Always(UpdateStack);
		return lens;
	}

	void UpdateStack() {
		// OrderByDescending on a bool puts true first, so InBattle requests lead, each group
		// sorted by ascending priority. Example: A(InBattle, 2), B(InBattle, 1), C(Support, 0)
		// orders as B, A, C; B gets InBattle 0, A gets Support 0 and C gets Support 1.
		var ordered = lenses.TypedLenses
			.OrderByDescending((o) => o.TargetLocation == CharacterSystemLocation.InBattle)
			.ThenBy((o) => o.TargetPriority);

		var inbattle = ordered.FirstOrDefault((o) => o.TargetLocation == CharacterSystemLocation.InBattle);
		if (inbattle != null) {
			inbattle.ObservableLocation.UpdateValue(new CombatLocation() {
				Location = CharacterSystemLocation.InBattle,
				LocationIndex = 0
			});
		}

		int supportLocationIndex = 0;
		int outOfBattleLocationIndex = 0;

		foreach (var lens in ordered) {
			if (lens == inbattle)
				continue;
			// Any lens not asking for OutOfBattle lands here, including InBattle requesters that
			// lost to the first one.
			if (lens.TargetLocation != CharacterSystemLocation.OutOfBattle) {
				lens.ObservableLocation.UpdateValue(new CombatLocation() {
					Location = CharacterSystemLocation.Support,
					LocationIndex = supportLocationIndex
				});
				supportLocationIndex++;
			} else {
				lens.ObservableLocation.UpdateValue(new CombatLocation() {
					Location = CharacterSystemLocation.OutOfBattle,
					LocationIndex = outOfBattleLocationIndex
				});
				outOfBattleLocationIndex++;
			}
		}
	}

	class CombatLocationLens : Lens, ICombatLocationLens {

		public CharacterSystemLocation TargetLocation;
		public int TargetPriority;
		public CombatLocationSystem Parent;
		public ObservableStruct<CombatLocation> ObservableLocation = new ObservableStruct<CombatLocation>(default(CombatLocation));

		IObservableValue<CombatLocation> ICombatLocationLens.ObservableLocation { get { return ObservableLocation; } }
		int ICombatLocationLens.Priority { get { return TargetPriority; } }

		/// <summary>
		/// Clearing Parent makes later UpdateTargetLocation calls return early instead of
		/// recomputing.
		/// </summary>
		public override void Finish() {
			Parent = null;
			base.Finish();
		}

		public void UpdateTargetLocation(CharacterSystemLocation location, int priority) {
			if (Parent == null)
				return;

			// The stack is recomputed only when the location or the priority actually changes.
			bool updated = false;
			if (TargetLocation != location) {
				TargetLocation = location;
				updated = true;
			}

			if (TargetPriority != priority) {
				TargetPriority = priority;
				updated = true;
			}

			if (updated) {
				Parent.UpdateStack();
			}
		}
	}
}
