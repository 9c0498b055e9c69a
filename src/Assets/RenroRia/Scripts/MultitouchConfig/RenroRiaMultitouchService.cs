/*
 * Arbitrates Input.multiTouchEnabled between lenses requested by config components. The active
 * lens with the highest Priority decides the value.
 */
using UnityEngine;
using DALRARA.SwitchBlade.Util.Lenses;

public class RenroRiaMultiTouchService : MonoBehaviour
{
	private LensManager<MutliTouchLens> lenses = new LensManager<MutliTouchLens>();

	public Lens RequestLens(int priority, bool multitouchActive)
	{
		var lens = lenses.CreateLens();
		lens.Priority = priority;
		lens.MultitouchActive = multitouchActive;
		// UpdateState is hooked onto the lens through Always and is also run at once, so the new
		// lens takes effect immediately.
		lens.Always(() => UpdateState());
		UpdateState();

		return lens;
	}

	private void UpdateState()
	{
		MutliTouchLens highestPriorityLens = null;

		var typedLenses = lenses.TypedLenses;
		foreach (MutliTouchLens lens in typedLenses)
		{
			// The strict comparison keeps the first lens on a tie. For priorities 1, 3, 3 the
			// first lens with 3 wins.
			if (highestPriorityLens == null || highestPriorityLens.Priority < lens.Priority)
			{
				highestPriorityLens = lens;
			}
		}

		// With no lens, the last value set stays in force.
		if (highestPriorityLens != null)
		{
			Input.multiTouchEnabled = highestPriorityLens.MultitouchActive;
		}
	}
}
