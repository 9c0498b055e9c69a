using System.Collections;
using UnityEngine;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util.Lenses;


/// <summary>
/// A bool lens manager; it will be enabled/disabled based on whether or not any lenses exist. Since they are a boolean lens, simply having a lens is enough of a recepie for changing the values.
/// </summary>
public class LoadingPanel : SwitchBladeInitializableBehaviour, ILoadingScreen
{
	#region Panel Components
	[Header("Panel Components")]
	public UnityEngine.Animator PanelAnimator;
	#endregion

	#region Internal Components
	UnityEngine.Coroutine delayThenUpdate;
	#endregion

	#region State Objects
	/// <summary>
	/// Collection of all available lenses. Serves for maintaining current lenses, and triggering updates to lens state.
	/// </summary>
	LensManager<Lens> lenses = new LensManager<Lens> ();
	#endregion

	protected override void Initialized ()
	{
		// When initialization happens while the object is already active, the change handler is
		// attached here.
		if(isActiveAndEnabled) InitializedThenEnabled ();
	}

	protected override void InitializedThenEnabled()
	{
		lenses.OnLensesChanged += Lenses_OnLensesChanged;
	}

	private void OnDisable()
	{
		// The handler is detached on disable, so lens changes made while disabled do not drive the
		// animator.
		lenses.OnLensesChanged -= Lenses_OnLensesChanged;
	}

	private void Lenses_OnLensesChanged()
	{
		//The reason for this delayal is because multiple lenses will be added to clear settings and then add new settings from the new positive lens.
		if (delayThenUpdate != null)
		{
			StopCoroutine(delayThenUpdate);
			delayThenUpdate = null;
		}

		var hasActiveLens = lenses.AnyLensesExist();
		if (hasActiveLens)
		{
			// The panel is shown at once; only hiding waits.
			PanelAnimator.SetBool("Active", true);
		}
		else
		{
			//Delay so we can get rid of misfires
			delayThenUpdate = StartCoroutine(DelayThenUpdate());
		}
	}

	/// <summary>
	/// Hiding waits two frames and re-checks, so a lens removed and quickly replaced does not flash
	/// the panel out. Any further change cancels a pending wait.
	/// </summary>
	private IEnumerator DelayThenUpdate()
	{
		yield return null;
		yield return null;
		UpdateState();
		delayThenUpdate = null;
	}

	private void UpdateState()
	{
		var hasActiveLens = lenses.AnyLensesExist();
		if (hasActiveLens)
		{
			PanelAnimator.SetBool("Active", true);
		}
		else
		{
			PanelAnimator.SetBool("Active", false);
		}
	}

	#region ILoadingScreen
	public bool IsDisplayingLoadScreen
	{
		get
		{
			// Initialize is called first, so these queries also work before the panel's own
			// initialization.
			Initialize();
			return PanelAnimator.GetCurrentAnimatorStateInfo(0).IsName("SequencePanelActive") && !PanelAnimator.IsInTransition(0);
		}
	}
	public bool IsOffscreen
	{
		get
		{
			Initialize();
			return PanelAnimator.GetCurrentAnimatorStateInfo(0).IsName("SequencePanelInactive") && !PanelAnimator.IsInTransition(0);
		}
	}

	public ILens CreateLens()
	{
		Initialize();
		var result = lenses.CreateLens();
		return result;
	}

	public ILens CreateLens(bool forceFadeIn)
	{
		Initialize();
		var result = lenses.CreateLens();
		if (forceFadeIn)
		{
			// forceFadeIn jumps straight to the active state and evaluates the animator at zero
			// delta, so the panel is fully shown in the same frame.
			PanelAnimator.Play("SequencePanelActive");
			PanelAnimator.Update(0);
		}
		return result;
	}
	#endregion
}
