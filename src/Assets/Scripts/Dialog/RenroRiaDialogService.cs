using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Dialog;
using DALRARA.SwitchBlade.Util.Promise;
using UnityEngine;

public class RenroRiaDialogService
{
	private readonly DialogQueue queue;
	private readonly LocalizedDialogGenerator generator;

	public RenroRiaDialogService(DialogQueue queue, LocalizedDialogGenerator generator)
	{
		this.queue = queue;
		this.generator = generator;
	}

	public IPendingDialog StartDialog(string dialogKey)
	{
		var pending = generator.Generate(dialogKey, queue).Enqueue();
		if (pending == null)
		{
			Debug.LogWarning("No dialog lines for '" + dialogKey + "'");
			return new NoDialog();
		}
		return pending;
	}

	private class NoDialog : IPendingDialog
	{
		private readonly Deferred done = new Deferred();

		public NoDialog()
		{
			done.Resolve();
		}

		public IPromise HasStarted { get { return done; } }
		public IPromise HasFinished { get { return done; } }

		public void RequestFinish(ISwitchBladeWrapper skipPayload = null)
		{
		}
	}
}

public class ShowPortraitsInDialog
{
	public bool ShowPortraits = true;
}
