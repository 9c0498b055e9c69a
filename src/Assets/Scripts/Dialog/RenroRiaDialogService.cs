using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Dialog;
using DALRARA.SwitchBlade.Util.Promise;
using UnityEngine;

/// <summary>
/// Starts the localized dialog chain of a key ("x_01", "x_02", ...) on the scene's dialog queue.
/// </summary>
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

/// <summary>
/// Whether the dialog shows character portraits in this scene (the battle shows the character itself instead).
/// </summary>
public class ShowPortraitsInDialog
{
	public bool ShowPortraits = true;
}
