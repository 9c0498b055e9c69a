using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Zenject;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util.Lenses;
using DALRARA.SwitchBlade.Util;
using System.Collections;

public class MessageModal : SwitchBladeInitializableBehaviour
{

	#region Factory Creation + PoolableResource
	public class Factory : IFactory<string, MessageModal> 
	{
		[SwitchBladeInject]
		IInstantiator instantiator;
		[SwitchBladeInject]
		PoolingService pool;
		[SwitchBladeInject]
		Transform poolRoot;

		public MessageModal Create (string withMessage) 
		{
			var obj = pool.Claim<MessageModal> (Instantiate, poolRoot);
			obj.OpenModal (withMessage);

			//Reset the scaling to the parent's to try to negate any scaling when using the parent panel,
			//before returning to the pool's parent
			obj.transform.SetParent (null);

			return obj;
		}

		public MessageModal Instantiate()
		{
			var result = instantiator.InstantiatePrefabResourceForComponent<MessageModal>("Prefabs/UI/MessageModal");

			var castedResult = result;
			return castedResult;
		}
	}
	#endregion

	#region Components
	[SerializeField]
	Animator panelAnimator;

	[SerializeField]
	TextMeshProUGUI modalMessage;
	#endregion

	[SwitchBladeInject]
	PoolingService pool;
	[SwitchBladeInject]
	CanvasCameraDepthManager depthManager;
	[SerializeField]
	CanvasCameraDepthHandler depthHandler;
	[SwitchBladeInject]
	BackButtonController backButtonController;
	Lens backButtonHideLens;
	Coroutine exitCoroutine;

	/// <summary>
	/// Opens the message modal. Parameter for which string to fill the modal with. 
	/// </summary>
	public void OpenModal (string withMessage)
	{
		// The modal takes one layer above the current maximum, so it draws over every open panel.
		depthHandler.Layer = depthManager.GetCurrentMaxLayer () + 1;
		modalMessage.text = withMessage;
		panelAnimator.SetBool("Active", true);
		// The lens is held while the modal is open and finished when the exit starts.
		backButtonHideLens = backButtonController.RequestLens ();
	}

	/// <summary>
	/// Exits and returns the message modal to the pool.
	/// </summary>
	public void Exit()
	{
		// Repeated Exit calls while the exit animation is running are ignored.
		if (exitCoroutine == null) {
			exitCoroutine = StartCoroutine (AnimateOutAndReturnToPool ());
		}
	}
	public IEnumerator AnimateOutAndReturnToPool()
	{
		backButtonHideLens.Finish ();

		panelAnimator.SetBool("Active", false);

		//Wait a frame before polling the animator state
		yield return null;

		// Waits until the animator has settled in MenuModalInactive, so the modal is released only
		// after it has animated out.
		while (!panelAnimator.GetCurrentAnimatorStateInfo (0).IsName ("MenuModalInactive") || panelAnimator.IsInTransition (0)) {
			yield return null;
		}

		// The coroutine handle is cleared last, so the modal can exit again after it is claimed
		// from the pool.
		pool.Release<MessageModal> (this);
		exitCoroutine = null;
	}
}
