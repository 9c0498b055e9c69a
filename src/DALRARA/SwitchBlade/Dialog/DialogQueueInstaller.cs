/*
 * Binds one DialogQueue, added as a new component on this installer's GameObject, and binds each
 * dialog listener interface to components found in the hierarchy. The queue receives these as its
 * optional listener lists.
 */
using UnityEngine;
using Zenject;

namespace DALRARA.SwitchBlade.Dialog
{
	/// <summary>
	/// Installs the DialogQueue and a few necessary objects.
	/// </summary>
	public class DialogQueueInstaller : MonoInstaller<DialogQueueInstaller>
	{
		public override void InstallBindings ()
		{
			Container.Bind<DialogQueue>().FromNewComponentOn(gameObject).AsSingle();
			Container.Bind<IDisplayDialogListener>().FromComponentInHierarchy(null, false);
			Container.Bind<IAdvanceToEndOfDialogListener>().FromComponentInHierarchy(null, false);
			Container.Bind<IDismissDialogListener>().FromComponentInHierarchy(null, false);
		}
	}
}
