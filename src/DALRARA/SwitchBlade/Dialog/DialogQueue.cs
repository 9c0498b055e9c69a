using System.Collections;
using System.Collections.Generic;
using DALRARA.SwitchBlade.Util;
using DALRARA.SwitchBlade.Util.Lenses;
using DALRARA.SwitchBlade.Util.Promise;
using UnityEngine;

namespace DALRARA.SwitchBlade.Dialog
{
	/// <summary>
	/// Defines information that is part of a dialog that needs to be shown.
	/// </summary>
	public struct DialogPayload
	{
		/// <summary>If true, ignores all advancement requests from the user.</summary>
		public bool BlocksAdvancement;
		/// <summary>If true, causes the game to halt logic while this payload is the current one.</summary>
		public bool PausesGame;
		/// <summary>If not present, the dialog is shown for an unlimited amount of time. If present, the dialog moves on once this many seconds have elapsed after its sequence has finished.</summary>
		/// <remarks>
		/// If present and BlocksAdvancement is true, this is effectively a dependable timer on
		/// the duration of the dialog payload to the user. If not present or BlocksAdvancement is false, the viewing
		/// duration is dependent on user factors (for example, text distributed in over-time, then advanced on most
		/// of the information by the user).</remarks>
		public float? DurationLimitAfterAppearance;
		/// <summary>The logic information that is being displayed this frame.</summary>
		public ISwitchBladeWrapper Information;

		/// <summary>Constructs a dialog payload with all the default settings.</summary>
		public DialogPayload (ISwitchBladeWrapper information)
		{
			BlocksAdvancement = false;
			PausesGame = true;
			DurationLimitAfterAppearance = null;
			Information = information;
		}
		
		/// <summary>Constructs a dialog payload.</summary>
		public DialogPayload (bool blocksAdvancement, bool pausesGame, float? durationLimitAfterAppearance, ISwitchBladeWrapper information)
		{
			BlocksAdvancement = blocksAdvancement;
			PausesGame = pausesGame;
			DurationLimitAfterAppearance = durationLimitAfterAppearance;
			Information = information;
		}
	}

	/// <summary>
	/// The markup text that should be shown for the dialog.
	/// </summary>
	public struct DialogMarkupText
	{
		public string Text;

		public DialogMarkupText(string text)
		{
			Text = text;	
		}
	}

	/// <summary>
	/// Owns and runs the dialog queue.
	/// </summary>
	public class DialogQueue : SwitchBladeInitializableBehaviour
	{
		[SwitchBladeInjectOptional] List<IDisplayDialogListener> displayListeners;
		[SwitchBladeInjectOptional] List<IAdvanceToEndOfDialogListener> advanceListeners;
		[SwitchBladeInjectOptional] List<IDismissDialogListener> dismissListeners;
		[SwitchBladeInjectOptional] IPauseGameService pauseGameService;

		public IObservableValue<bool> IsVisible { get { Initialize(); return isVisible; } }
		public IObservableValue<DialogQueueState> CurrentState { get { Initialize(); return state; } }
		ObservableConverterWithDefault<bool, DialogQueueState> isVisible;
		ObservableStruct<DialogQueueState> state;

		protected override void Initialized ()
		{
			state = new ObservableStruct<DialogQueueState>(DialogQueueState.Hidden);
			isVisible = new ObservableConverterWithDefault<bool, DialogQueueState>(
					false,
					s => s != DialogQueueState.Hidden,
					state);
		}

		public DialogPayload? LatestDisplayedPayload { get { Initialize(); return currentPayload != null ? currentPayload.Payload : (DialogPayload?)null; } }

		public ILens BlockUserAdvancement ()
		{
			Initialize();
			return blockUserAdvancementManager.CreateLens();
		}

		public ILens BlockDisplayingNewPayloads ()
		{
			Initialize();
			return blockDisplayingNewPayloadsManager.CreateLens();
		}

		BooleanLensManager blockUserAdvancementManager = new BooleanLensManager();
		BooleanLensManager blockDisplayingNewPayloadsManager = new BooleanLensManager();
		List<PendingDialogPayload> pending = new List<PendingDialogPayload>(); // Owner of payloads until the time that they go on screen.

		Coroutine dialogQueueCoroutine = null;
		ISwitchBladeWrapper pendingAdvanceDialog;

		PendingDialogPayload currentPayload = null; // Visible payload or payload that is in the process of suppression.
		DisplayPayloadContext currentPayloadReason; // Only valid when currentPayload != null
		SequenceQueue sequence = new SequenceQueue(); // Owns payloads once dispatched for display.
		ILens pauseGameLens = null;

		public IPendingDialog EnqueueInterruptingDialog (DialogPayload payload, ISwitchBladeWrapper informationAboutSkip = null)
		{
			Initialize();
			if (dialogQueueCoroutine == null)
				return EnqueueDialog(payload);
			else // If the queue has not yet disposed itself...
			{
				var skipMaterial = informationAboutSkip != null ? informationAboutSkip : new EmptyActionResponse();

				if (currentPayload != null)
					currentPayload.RequestFinish(skipMaterial);
				
				foreach (var dialog in pending)
					dialog.RequestFinish(skipMaterial);

				PendingDialogPayload pendingDialog = new PendingDialogPayload
				{
					Payload = payload,
				};
				pending.Add(pendingDialog);

				pendingAdvanceDialog = null;

				return pendingDialog;
			}
		}

		public IPendingDialog EnqueueDialog (DialogPayload payload)
		{
			Initialize();
			PendingDialogPayload pendingDialog = new PendingDialogPayload
			{
				Payload = payload,
			};
			pending.Add(pendingDialog);
			
			// This is after to prevent the coroutine being terminated from re-adding the dialog.
			if (dialogQueueCoroutine == null)
				dialogQueueCoroutine = StartCoroutine(RunMessageQueue());

			return pendingDialog;
		}

		private enum NewPayloadReason
		{
			IsFirstShown,
			Timeout,
			UserAdvanced,
			Skipped,
		}

		private class PendingDialogPayload : IPendingDialog
		{
			public DialogPayload Payload;
			public ISwitchBladeWrapper SkipInformation;

			public Deferred Started = new Deferred();
			public Deferred Finished = new Deferred();
			
			public IPromise HasStarted { get { return Started; } }
			public IPromise HasFinished { get { return Finished; } }
			
			public void RequestFinish (ISwitchBladeWrapper payload = null)
			{
				if (payload != null)
					SkipInformation = payload;
				else
					SkipInformation = new EmptyActionResponse();
			}
		}

		public void TryAdvanceNow()
		{
			Initialize();
			TryAdvanceNow(null);	
		}

		/// <summary>
		/// Attempts to advance immediately to the next payload.
		/// </summary>
		public void TryAdvanceNow(ISwitchBladeWrapper informationAboutSkip = null)
		{
			Initialize();
			if (blockUserAdvancementManager.AnyLensesExist() || state.Current == DialogQueueState.Hidden || (currentPayload != null && currentPayload.SkipInformation != null))
				return;

			if (informationAboutSkip == null)
				informationAboutSkip = new EmptyActionResponse();

			this.pendingAdvanceDialog = informationAboutSkip;
		}

		IEnumerator RunMessageQueue ()
		{
			float? finishedSequenceTimestamp = Time.unscaledTime;
			while (pending.Count > 0)
			{
				// Block until it is safe to display a new payload.
				while (blockDisplayingNewPayloadsManager.AnyLensesExist())
					yield return null;

				SkippedPayloadInfo skippedInfo;
				currentPayload = TryDrawNextPayload(out skippedInfo);
				currentPayloadReason = DisplayPayloadContext.IsFirstShown;

				UpdatePause();

				if (currentPayload == null) // Cancelled before first payload was drawn.
					break;

				state.UpdateValue(DialogQueueState.Visible);
				
				ILens sequenceBlocker = null;
				bool needsDisplayPayload = true;

				DisplayPayloadContext? needNewPayload = null;
				while (true)
				{

					if (needNewPayload.HasValue && pending.Count > 0 && !sequence.HasExecutingOrPendingItems)
					{
						currentPayloadReason = needNewPayload.Value;
						needNewPayload = null;
	
						currentPayload = TryDrawNextPayload(out skippedInfo);
						if (currentPayload == null)
							break;
						
						needsDisplayPayload = true;
					}
					
					if (needsDisplayPayload)
					{
						needsDisplayPayload = false;
						if (sequenceBlocker == null) // In case the payload was changed while the sequence was moving, the blocker may still exist.
							sequenceBlocker = sequence.RequestSuspendExecution();
						if (displayListeners != null && displayListeners.Count > 0)
						{
							var evt = new DisplayPayloadInfo
							{
								Context = currentPayloadReason,
								Payload = currentPayload.Payload,
								SkippedInfo = skippedInfo,
							};
							foreach (var impl in displayListeners)
								impl.OnDisplayPayload(evt, sequence);
							currentPayload.Started.Resolve();
						}
					}

					if (currentPayload.SkipInformation != null && needNewPayload != DisplayPayloadContext.IsFromInterrupt)
					{
						if (advanceListeners != null && advanceListeners.Count > 0)
						{
							var evt = new AdvanceToEndOfDialogInfo
							{
								Payload = currentPayload.Payload,
								SkipInformation = currentPayload.SkipInformation,
								Context = AdvancePayloadContext.IsFromInterrupt,
							};
							foreach (var impl in advanceListeners)
								impl.OnAdvanceToEndOfCurrentPayload(evt, sequence);
						}
						needNewPayload = DisplayPayloadContext.IsFromInterrupt;
					}
					
					UpdatePause();
					LensUtilities.FlushLens(ref sequenceBlocker);

					if (pendingAdvanceDialog != null)
					{
						var informationAboutSkip = pendingAdvanceDialog;
						pendingAdvanceDialog = null;

						if (sequence.HasExecutingOrPendingItems)
						{
							// Still waiting on something to finish drawing, let's make sure that doesn't happen.
							if (sequenceBlocker == null) // In case the payload was changed while the sequence was moving, the blocker may still exist.
								sequenceBlocker = sequence.RequestSuspendExecution();
							if (advanceListeners != null && advanceListeners.Count > 0)
							{
								var evt = new AdvanceToEndOfDialogInfo
								{
									Payload = currentPayload.Payload,
									SkipInformation = informationAboutSkip,
									Context = AdvancePayloadContext.IsFromAdvance,
								};
								foreach (var impl in advanceListeners)
									impl.OnAdvanceToEndOfCurrentPayload(evt, sequence);
							}
							LensUtilities.FlushLens(ref sequenceBlocker);
						}
						else
						{
							if (!currentPayload.Payload.BlocksAdvancement)
								needNewPayload = DisplayPayloadContext.IsFromAdvance;
								// Otherwise, advancement requests are ignored.
						}
					}

					if (sequence.HasExecutingOrPendingItems)
					{
						finishedSequenceTimestamp = null;
					}
					else
					{
						if (!finishedSequenceTimestamp.HasValue)
							finishedSequenceTimestamp = Time.unscaledTime;
						if (currentPayload.Payload.DurationLimitAfterAppearance.HasValue && finishedSequenceTimestamp.Value + currentPayload.Payload.DurationLimitAfterAppearance.Value < Time.unscaledTime)
						{
							needNewPayload = DisplayPayloadContext.IsAfterTimeout;
						}
					}

					if (!sequence.HasExecutingOrPendingItems && needNewPayload.HasValue)
					{
						// Move onto the next payload.
						if (blockDisplayingNewPayloadsManager.AnyLensesExist() || pending.Count == 0)
							break;
						currentPayload.Finished.Resolve();
					}
					else
						yield return null;
				}

				state.UpdateValue(DialogQueueState.BecomingHidden);

				// Block until it is all the way visually gone.
				sequenceBlocker = sequence.RequestSuspendExecution();
				if (dismissListeners != null && dismissListeners.Count > 0)
				{
					var context = DismissPayloadContext.IsFromAdvance;
					if (needNewPayload.HasValue && needNewPayload.Value == DisplayPayloadContext.IsAfterTimeout)
						context = DismissPayloadContext.IsAfterTimeout;					
					var evt = new DismissDialogQueueInfo
					{
						Context = context,
						FinalPayload = currentPayload.Payload,
					};
					foreach (var impl in dismissListeners)
						impl.OnDismissQueue(evt, sequence);
				}
				LensUtilities.FlushLens(ref sequenceBlocker);
				while (sequence.HasExecutingOrPendingItems)
					yield return null;

				currentPayload.Finished.Resolve();
				currentPayload = null;
				UpdatePause();

				state.UpdateValue(DialogQueueState.Hidden);
			}

			dialogQueueCoroutine = null;
		}
		
		private PendingDialogPayload TryDrawNextPayload (out SkippedPayloadInfo skippedPayloadInfo)
		{
			skippedPayloadInfo = null;
			if (pending[0].SkipInformation != null)
			{
				var skippedPayloads = new List<SkippedPayloadInfo.SkippedPayloadItem>();
				do
				{
					var skippedPayload = pending[0];
					pending.RemoveAt(0);
					
					skippedPayload.Started.Resolve();
					skippedPayload.Finished.Resolve();

					skippedPayloads.Add(new SkippedPayloadInfo.SkippedPayloadItem
					{
						SkippedPayload = skippedPayload.Payload,
						SkipInformation = skippedPayload.SkipInformation,
					});
				}
				while (pending.Count > 0 && pending[0].SkipInformation != null);
				skippedPayloadInfo = new SkippedPayloadInfo
				{
					SkippedPayloads = skippedPayloads,
				};
			}

			if (pending.Count > 0)
			{
				var pendingPayload = pending[0];
				pending.RemoveAt(0);
				return pendingPayload;
			}
			
			// No more payloads to draw.
			return null;
		}

		void UpdatePause ()
		{
			bool shouldPause = false;
			if (currentPayload != null && currentPayload.Payload.PausesGame)
				shouldPause = true;
			
			if (shouldPause && pauseGameService != null)
			{
				if (pauseGameLens == null)
					pauseGameLens = pauseGameService.PauseGame();
			}
			else
				LensUtilities.FlushLens(ref pauseGameLens);
		}
	}
	
	public class SkippedPayloadInfo
	{
		public List<SkippedPayloadItem> SkippedPayloads;

		public struct SkippedPayloadItem
		{
			public DialogPayload SkippedPayload;
			public ISwitchBladeWrapper SkipInformation;
		}
	}
}
