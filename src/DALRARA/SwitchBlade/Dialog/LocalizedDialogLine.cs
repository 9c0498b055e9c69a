using System.Collections.Generic;
using DALRARA.SwitchBlade.Util.Promise;

namespace DALRARA.SwitchBlade.Dialog
{
	public class LocalizedDialogLine
	{
		public float? DurationLimitAfterRollout;
		public bool Interrupts;
		public bool Pauses;
		public bool BlocksAdvancement;
		public DialogMarkupText MarkupText;
		public CharacterPortraitId? PortraitId;
		public DialogQueue InQueue;

		public DialogPayload CreatePayload ()
		{
			ISwitchBladeWrapper information;
			if (PortraitId.HasValue)
				information = new BasicActionResponse<DialogMarkupText, CharacterPortraitId>(MarkupText, PortraitId.Value);
			else
				information = new BasicActionResponse<DialogMarkupText>(MarkupText);
			return new DialogPayload(BlocksAdvancement, Pauses, DurationLimitAfterRollout, information);
		}

		public IPendingDialog Enqueue ()
		{
			var payload = CreatePayload();
			return Interrupts ? InQueue.EnqueueInterruptingDialog(payload) : InQueue.EnqueueDialog(payload);
		}
	}

	public static class LocalizedDialogLineExtensions
	{
		public static IPendingDialog Enqueue (this IList<LocalizedDialogLine> lines)
		{
			if (lines == null || lines.Count == 0)
				return null;
			var pending = new List<IPendingDialog>();
			foreach (var line in lines)
				pending.Add(line.Enqueue());
			return new PendingDialogChain(pending);
		}

		class PendingDialogChain : IPendingDialog
		{
			readonly List<IPendingDialog> lines;

			public PendingDialogChain (List<IPendingDialog> lines)
			{
				this.lines = lines;
			}

			public IPromise HasStarted { get { return lines[0].HasStarted; } }
			public IPromise HasFinished { get { return lines[lines.Count - 1].HasFinished; } }

			public void RequestFinish (ISwitchBladeWrapper skipPayload = null)
			{
				foreach (var line in lines)
					line.RequestFinish(skipPayload);
			}
		}
	}
}
