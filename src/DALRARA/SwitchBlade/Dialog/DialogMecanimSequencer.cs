/*
 * Drives a Mecanim bool parameter that shows or hides the dialog, as items in the dialog's
 * sequence queue. On display, skip-to-end and dismiss events, each handler enqueues an item and
 * starts HandleItem. HandleItem waits for the item to start and sets the parameter. It then either
 * waits for the animator to reach the matching state or, when skipping, sets that state's time to
 * its MinTimeInState. Last, it finishes the item.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DALRARA.SwitchBlade.Util;
using DALRARA.SwitchBlade.Util.Lenses;
using DALRARA.SwitchBlade.Util.AnimParameters;

namespace DALRARA.SwitchBlade.Dialog
{
	/// <summary>
	/// A subscriber that visually 'hides' and 'shows' the dialog queue in lockstep with the order things appear in.
	/// </summary>
	public class DialogMecanimSequencer : SwitchBladeInitializableBehaviour, IDisplayDialogListener, IAdvanceToEndOfDialogListener, IDismissDialogListener
	{
		/// <summary>
		/// Set to false for display and skip items and to true for dismiss items.
		/// </summary>
		[LimitAnimParameter(LimitAnimParameterType.Bool)] public AnimParameterSelector QueueIsHidden;
		/// <summary>
		/// HandleItem waits for this state after showing, unless the item is a skip.
		/// </summary>
		public AnimStateHandle FullyVisibleState;
		/// <summary>
		/// HandleItem waits for this state after hiding, which happens on dismissal.
		/// </summary>
		public AnimStateHandle FullyInvisibleState;

		/// <summary>
		/// Order value passed to queue.Enqueue for both the display item and the skip item.
		/// </summary>
		public int DisplayOrderInSequence = -1;
		/// <summary>
		/// Order value passed to queue.Enqueue for the dismiss item.
		/// </summary>
		public int FinishOrderInSequence = 1;
		
		Coroutine coroutine;
		
		public void OnDisplayPayload (DisplayPayloadInfo evt, ISequenceQueue queue)
		{
			FinishCurrent();

			var item = queue.Enqueue(
					"DialogMecanimSequencerDisplay",
					DisplayOrderInSequence
			);
			this.StartCoroutine(HandleItem(item, false, false));
		}

		public void OnAdvanceToEndOfCurrentPayload (AdvanceToEndOfDialogInfo evt, ISequenceQueue queue)
		{
			FinishCurrent();

			var item = queue.Enqueue(
					"DialogMecanimSequencerSkip",
					DisplayOrderInSequence
			);
			this.StartCoroutine(HandleItem(item, false, true));	
		}

		public void OnDismissQueue (DismissDialogQueueInfo evt, ISequenceQueue queue)
		{
			FinishCurrent();
			
			var item = queue.Enqueue(
					"DialogMecanimSequencerDismiss",
					FinishOrderInSequence
			);
			this.StartCoroutine(HandleItem(item, true, false));			
		}

		/// <summary>
		/// The parameter is not touched until the queue starts the item, so its change keeps its
		/// place among the other enqueued items.
		/// </summary>
		IEnumerator HandleItem (ISequenceItem item, bool isHidden, bool skipAnimation)
		{
			while (item.PromiseOnStart.IsPending())
				yield return null;
			
			QueueIsHidden.ApplyBool(isHidden);

			var targetState = isHidden ? FullyInvisibleState : FullyVisibleState;

			if (skipAnimation)
			{
				// A skip does not wait for the animator; the item finishes in the same step.
				targetState.SetTimeInState(targetState.MinTimeInState); // This contributes to the state blocking leaving/finishing the animation.
			}
			else
			{
				// Polled once per frame; if the animator never reports the target state, the item
				// is never finished.
				while (!targetState.IsInSelectedState)
					yield return null;
			}
			item.Finish();
			coroutine = null;
		}

		/// <summary>
		/// Stops the coroutine held in the field, if there is one, and clears the field so it is
		/// not stopped twice.
		/// </summary>
		private void FinishCurrent ()
		{
			if (coroutine != null)
			{
				StopCoroutine(coroutine);
				coroutine = null;
			}
		}
	}
}
