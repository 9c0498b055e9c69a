/*
 * Shows a blocking object while at least one block-input lens exists. Each RequestBlockInput call
 * creates a lens, and visibility is recomputed when the lens is created and again when its promise
 * settles.
 */
using UnityEngine;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util.Lenses;
using DALRARA.SwitchBlade.Util;

public class InputBlockingOverlay : SwitchBladeInitializableBehaviour, IInputBlockingOverlay
{
	[SerializeField]
	private GameObject blockingObject;

	private BooleanLensManager lensManagerBlockInput = new BooleanLensManager ();

	#region Properties
	public bool IsBlocking { 
		get { 
			return lensManagerBlockInput.AnyLensesExist ();
		}
	}
	#endregion

	protected override void Initialized ()
	{
		UpdateInputBlocking ();
	}

	#region Functions
	public ILens RequestBlockInput ()
	{
		var lens = lensManagerBlockInput.CreateLens ();
		lens.Promise.Always(() => UpdateInputBlocking());

		// Updating immediately makes the block take effect before the caller receives the lens.
		UpdateInputBlocking ();

		return lens;
	}

	private void UpdateInputBlocking()
	{		
		if (lensManagerBlockInput.AnyLensesExist ()) {
			if (!blockingObject.activeSelf)
				blockingObject.SetActive (true);
		} else {
			if (blockingObject.activeSelf)
				blockingObject.SetActive (false);
		}
	}
	#endregion
}
