/*
 * Base class for navigation panels, driven by an Animator through its "Active", "Dive" and
 * "Sequence" bools and its "Direction" integer. MakeActive, MakeInactive and SetDive set the
 * animation speed, then start coroutines that poll the animator state each frame and run the
 * virtual Before and After hooks around each transition. Subclasses override those hooks to toggle
 * their own UI, and this base shows or hides the animation handle and builds or pools the
 * breadcrumb panel in BeforeActivation and AfterInactivation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DALRARA.SwitchBlade;
using UnityEngine;

public class NavigablePanel : SwitchBladeInitializableBehaviour, INavigablePanel, IPanel
{
	[SerializeField]Animator NavigablePanelAnimator;
	public GameObject AnimationHandle;
	public RectTransform MainPanel;

	[SwitchBladeInject]PanelNavigationController navController;

	[SwitchBladeInject]BreadcrumbPanel.Factory breadcrumbPanelFactory;
	BreadcrumbPanel breadcrumbPanel;
	List<BreadcrumbListener> breadcrumbListeners;

	/// <summary>
	/// Starts with an empty handler, so it can be invoked without a null check.
	/// </summary>
	public event Action<INavigablePanel> OnTransitionComplete = a => { };

	/// <summary>
	/// The dive coroutine waits for this state, which is public so the state name can be changed.
	/// </summary>
	public string DivingStateName = "NavigablePanelTransitionDownIn";

	[SwitchBladeInject]LoadingPanel loadingPanel;

	public ISwitchBladeWrapper AdditionalConfiguration { get; protected set;}

	public List<BreadcrumbListener> BreadcrumbListeners
	{
		get { return breadcrumbListeners; }
	}

	public void SetCurrentSide(int setTo)
	{
		NavigablePanelAnimator.SetInteger("Direction", setTo);
	}

	IEnumerator WaitForLoadingPanelOffscreen(Action andCall)
	{
		while(!loadingPanel.IsOffscreen)
		{
			yield return null;
		}
		andCall();
	}

	public void MakeInactive(bool skipAnimation = false)
	{
		// Initialize is called first, so a panel can be shown or hidden before its own
		// initialization has run.
		Initialize();
		NavigablePanelAnimator.speed = navController.GetPanelAnimationRate();
		StartCoroutine(TransitionToInactive(skipAnimation));
	}

	public void MakeActive(ISwitchBladeWrapper additionalConfiguration = null, bool skipAnimation = false)
	{
		Initialize();
		AdditionalConfiguration = additionalConfiguration;
		NavigablePanelAnimator.speed = navController.GetPanelAnimationRate();
		StartCoroutine(TransitionToActive(skipAnimation));
	}

	IEnumerator TransitionToActive(bool skip = false)
	{
		BeforeActivation();
		NavigablePanelAnimator.SetBool("Active", true);
		// Skipping jumps straight to the target state, so the wait loop below ends on its first
		// check.
		if(skip)
		{
			NavigablePanelAnimator.Play("NavigablePanelActive");
		}
		while(!NavigablePanelAnimator.GetCurrentAnimatorStateInfo(0).IsName("NavigablePanelActive"))
		{
			yield return null;
		}
		// The transition only counts as complete once the loading panel is offscreen, so
		// AfterActivation and OnTransitionComplete fire after both conditions hold.
		while (!loadingPanel.IsOffscreen)
		{
			yield return null;
		}
		AfterActivation();
		OnTransitionComplete(this);
	}

	IEnumerator TransitionToInactive(bool skip = true)
	{
		BeforeInactivation();
		NavigablePanelAnimator.SetBool("Active", false);
		if(skip)
		{
			NavigablePanelAnimator.Play("NavigablePanelInActive");
		}
		while(!NavigablePanelAnimator.GetCurrentAnimatorStateInfo(0).IsName("NavigablePanelInActive"))
		{
			yield return null;
		}
		AfterInactivation();
	}

	public void ConfigureBreadcrumbPanel(List<BreadcrumbListener> breadcrumbListeners)
	{
		this.breadcrumbListeners = breadcrumbListeners;
	}

	void RebuildBreadcrumbPanel()
	{
		if(breadcrumbListeners != null && breadcrumbListeners.Count > 0)
		{
			// A breadcrumb panel is built only when listeners were set through
			// ConfigureBreadcrumbPanel and the list is not empty.
			breadcrumbPanel = breadcrumbPanelFactory.Create(MainPanel, breadcrumbListeners);
		}
	}

	public bool IsFullyActive()
	{
		return NavigablePanelAnimator.GetCurrentAnimatorStateInfo(0).IsName("NavigablePanelActive");
	}

	public bool IsInAnimationState(string toCheck)
	{
		return NavigablePanelAnimator.GetCurrentAnimatorStateInfo(0).IsName(toCheck);
	}

	public void SetSequence(bool setTo)
	{
		NavigablePanelAnimator.SetBool("Sequence", setTo);
	}

	public void SetDive(bool setTo)
	{
		if(navController != null)
		{
			NavigablePanelAnimator.speed = navController.GetPanelAnimationRate();
		}
		else
		{
			// Without a navigation controller the dive animation runs at normal speed.
			NavigablePanelAnimator.speed = 1.0f;
		}
		if(setTo)
		{
			StartCoroutine(TransitionToDive());
		}
		else
		{
			StartCoroutine(TransitionFromDive());
		}
	}

	IEnumerator TransitionToDive()
	{
		BeforeInactivation();
		NavigablePanelAnimator.SetBool("Dive", true);
		// Waits until the dive state has been entered and played through fully, with
		// normalizedTime reaching 1.
		while(!NavigablePanelAnimator.GetCurrentAnimatorStateInfo(0).IsName(DivingStateName) || (NavigablePanelAnimator.GetCurrentAnimatorStateInfo(0).IsName(DivingStateName) && NavigablePanelAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f))
		{
			yield return null;
		}
		AfterInactivation();
	}

	IEnumerator TransitionFromDive()
	{
		BeforeActivation();
		NavigablePanelAnimator.SetBool("Dive", false);
		// The loop ends as soon as the animator is in the active state or is in any transition, so
		// AfterActivation can run before the active state is reached.
		while(!NavigablePanelAnimator.GetCurrentAnimatorStateInfo(0).IsName("NavigablePanelActive") && !NavigablePanelAnimator.IsInTransition(0))
		{
			yield return null;
		}
		AfterActivation();
	}

	public virtual void BeforeActivation()
	{
		AnimationHandle.SetActive(true);
		RebuildBreadcrumbPanel();
	}

	public virtual void AfterActivation()
	{

	}

	public virtual void BeforeInactivation()
	{

	}

	public virtual void AfterInactivation()
	{
		// The breadcrumb panel is returned to the pool and rebuilt on the next BeforeActivation.
		if(breadcrumbPanel != null)
		{
			breadcrumbPanel.ReturnToPool();
			breadcrumbPanel = null;
		}
		AnimationHandle.SetActive(false);
	}
}
