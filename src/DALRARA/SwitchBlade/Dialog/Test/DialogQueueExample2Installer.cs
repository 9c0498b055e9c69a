using DALRARA.SwitchBlade.Dialog;
using Zenject;

namespace DALRARA.SwitchBlade.Dialog.Test
{
	/// <summary>
	/// An example of how to set up a dialog payload and queue to use with the localization tools.
	/// </summary>
	public class DialogQueueExample2Installer : MonoInstaller<DialogQueueExample2Installer>
	{
		public override void InstallBindings ()
		{
			// A single LocalizedDialogGenerator is shared by everything injected from this
			// container.
			Container.Bind<LocalizedDialogGenerator>().AsSingle();
		}
	}
}
