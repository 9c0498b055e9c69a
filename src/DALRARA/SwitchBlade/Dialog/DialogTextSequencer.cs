using UnityEngine;

namespace DALRARA.SwitchBlade.Dialog
{
	/// <summary>
	/// A subscriber that shows the text for the dialog.
	/// </summary>
	public class DialogTextSequencer : SwitchBladeInitializableBehaviour, IDisplayDialogListener, IAdvanceToEndOfDialogListener
	{
		public TextDisplayer TextDisplayer;
		public int OrderInSequence = 0;
		
		#region IDisplayDialogListener implementation

		Util.ISequenceItem current = null;
		bool skipped = false;

		public void OnDisplayPayload (DisplayPayloadInfo evt, Util.ISequenceQueue queue)
		{
			// Reset for each payload, so a skip of the previous one does not fill this one
			// instantly.
			skipped = false;
			TextDisplayer.Clear();
			DialogMarkupText markupInformation;
			if (evt.Payload.Information.TryResolve<DialogMarkupText>(out markupInformation))
			{
				var text = queue.Enqueue("DialogTextSequencer", OrderInSequence);
				// A skip that arrives before the item starts fills the text instantly. Otherwise
				// it rolls out, and the item finishes whether population succeeds or fails.
				text.PromiseOnStart.Always(() =>
				{
					if (skipped)
					{
						TextDisplayer.PopulateInstantly(markupInformation);
						text.Finish();
					}
					else
						TextDisplayer.Populate(markupInformation).Always(() => text.Finish());
				} );
				// The item may already be finished by the time Enqueue returns, and then nothing
				// is tracked as current.
				if (text.PromiseOnFinish.IsPending())
					current = text;
				else
					current = null;
			}
		}
		#endregion

		#region IAdvanceToEndOfDialogListener implementation

		public void OnAdvanceToEndOfCurrentPayload (AdvanceToEndOfDialogInfo evt, Util.ISequenceQueue queue)
		{
			skipped = true; // For the case where we're not currently running
			// While the start is still pending, setting skipped is enough.
			if (current != null && !current.PromiseOnStart.IsPending())
				TextDisplayer.FinishRollout(); //If we are currently running, which we will be if we've got a current & current has started, we need to allow it to finish.
		}
		#endregion
	}
}
