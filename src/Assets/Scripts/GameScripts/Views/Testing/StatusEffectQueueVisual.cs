/*
 * An animated icon that follows a status effect placement. AnimateIn and AnimateOutAndReturnToPool
 * share the activeAnimation slot for the coroutines driven by the animator. motionAnimation holds
 * at most one smoothing coroutine, which moves the icon onto its placement. The out animation
 * stops both and releases the icon to the pool once the animator reaches its inactive state.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util;

public class StatusEffectQueueVisual : MonoBehaviour
{
	StatusEffectQueuePlacement placement;

	[SerializeField]
	Animator animator;

	[SerializeField]
	Image image;

	[SwitchBladeInject]
	PoolingService pool;

	Coroutine activeAnimation;
	Coroutine motionAnimation;

	public void AnimateIn()
	{
		activeAnimation = StartCoroutine(AnimateInAnimation());
	}

	IEnumerator AnimateInAnimation()
	{
		animator.Play("StatusEffectQueueVisualInactive");
		// Waits one frame after forcing the inactive state, so the Active flag below starts a
		// transition from it.
		yield return null;
		image.sprite = placement.Sprite;
		animator.SetBool("Active", true);
		this.transform.position = placement.transform.position;
		// Until the animator settles in the active state, the icon keeps following its placement
		// whenever it has drifted more than 0.01 units.
		while (animator.IsInTransition(0) || !animator.GetCurrentAnimatorStateInfo(0).IsName("StatusEffectQueueVisualActive"))
		{
			if (Vector3.Distance(transform.position, placement.transform.position) > 0.01f)
			{
				UpdatePosition();
			}
			yield return null;
		}
		activeAnimation = null;
	}

	public void SetSide(bool isRightSide)
	{
		animator.SetBool("IsOnRightSide", isRightSide);
	}

	public void AnimateOutAndReturnToPool()
	{
		if (activeAnimation != null)
		{
			StopCoroutine(activeAnimation);
		}
		if (motionAnimation != null)
		{
			StopCoroutine(motionAnimation);
			motionAnimation = null;
		}
		activeAnimation = StartCoroutine(AnimateOutAnimation());
	}

	public void UpdatePosition()
	{
		if (motionAnimation != null)
		{
			return;
		}

		// Only one motion coroutine runs at a time. Calls made while it runs are ignored, because
		// that run already chases the placement's current position every frame.
		motionAnimation = StartCoroutine(UpdatePositionAnimation());
	}

	IEnumerator UpdatePositionAnimation()
	{
		yield return null;
		// Velocity starts at zero for each run. With a 0.05 second smoothing time the icon closes
		// in, then snaps exactly onto the placement once it is within 0.01 units.
		Vector3 velo = new Vector3();
		while (Vector3.Distance(transform.position, placement.transform.position) > 0.01f)
		{
			transform.position = Vector3.SmoothDamp(transform.position, placement.transform.position, ref velo, 0.05f);
			yield return null;
		}
		transform.position = placement.transform.position;
		motionAnimation = null;
	}

	IEnumerator AnimateOutAnimation()
	{
		animator.SetBool("Active", false);
		while (animator.IsInTransition(0) || !animator.GetCurrentAnimatorStateInfo(0).IsName("StatusEffectQueueVisualInactive"))
		{
			yield return null;
		}
		ReturnToPool();
		activeAnimation = null;
	}

	public void ReturnToPool()
	{
		pool.Release(this);
	}

	public class Factory : IFactory<StatusEffectQueuePlacement, StatusEffectQueueVisual>
	{
		PoolingService pool;
		IInstantiator instantiator;

		Transform poolRoot;

		GameObject template;

		public Factory(IInstantiator instantiator, PoolingService pool, Transform poolRoot)
		{
			this.instantiator = instantiator;
			this.pool = pool;
			this.poolRoot = poolRoot;
			// Ten visuals are pre-built into the pool when the factory is constructed.
			pool.Warm(Instantiate, 10);
		}

		public StatusEffectQueueVisual Create(StatusEffectQueuePlacement placement)
		{
			var item = pool.Claim<StatusEffectQueueVisual>(Instantiate, poolRoot);
			item.placement = placement;
			return item;
		}

		public StatusEffectQueueVisual Instantiate()
		{
			if (template == null)
			{
				GameObject battleHUDPrefab = Resources.Load<GameObject>("Prefabs/UI/BattleHUD");
				template = battleHUDPrefab.GetComponentInChildren<StatusEffectQueueVisual>().gameObject;
			}
			StatusEffectQueueVisual newObj = instantiator.InstantiatePrefabForComponent<StatusEffectQueueVisual>(template);
			return newObj;
		}
	}
}
