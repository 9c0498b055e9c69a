/*
 * Pooled shop button in two variants, a loading button and a connection warning button, each built
 * from its own prefab on the ShopPanelFlow resource. The factory warms and claims each variant
 * under that prefab's PoolId, so the two variants are kept apart in the pool. ShowSelf and
 * HideSelf drive an Animator and return promises that resolve once the matching animator state is
 * reached. Finish resets the animation and releases the button under the same PoolId it was
 * claimed with.
 */
using System.Collections;
using System.Collections.Generic;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util;
using DALRARA.SwitchBlade.Util.Promise;
using Payload;
using Zenject;
using UnityEngine;

public class ShopLoadingButton : MonoBehaviour, IShopPurchasableButton
{
	public class Factory
	{
		IInstantiator instantiator;
		PoolingService pool;
		Transform poolRoot;
		ShopLoadingButton loadingPrefab;
		ShopLoadingButton connectionPrefab;
		
		public Factory(IInstantiator instantiator, PoolingService pool, Transform poolRoot)
		{
			this.instantiator = instantiator;
			this.pool = pool;
			this.poolRoot = poolRoot;
			loadingPrefab = Resources.Load<ShopPanelFlow>("Prefabs/UI/ShopPanelFlow").ShopLoadingButton;
			connectionPrefab = Resources.Load<ShopPanelFlow>("Prefabs/UI/ShopPanelFlow").ShopConnectionWarningButton;
			// Warms one instance of each variant, keyed by the prefab's PoolId so that claims for
			// one variant never return the other.
			pool.Warm(InstantiateLoading, 1, loadingPrefab.PoolId);
			pool.Warm(InstantiateConnection, 1, connectionPrefab.PoolId);
		}
		
		public ShopLoadingButton CreateLoading(ShopPanelFlow shopPanel)
		{
			var target = pool.Claim(InstantiateLoading, poolRoot, Vector3.zero, loadingPrefab.PoolId);
			// Stores the panel on the claimed button, which replaces whatever panel an earlier use
			// had stored.
			target.shopPanel = shopPanel;
			return target;
		}
		
		public ShopLoadingButton CreateConnectionProblem(ShopPanelFlow shopPanel)
		{
			var target = pool.Claim(InstantiateConnection, poolRoot, Vector3.zero, connectionPrefab.PoolId);
			target.shopPanel = shopPanel;
			return target;
		}
		
		ShopLoadingButton InstantiateLoading()
		{
			var target = instantiator.InstantiatePrefabForComponent<ShopLoadingButton>(loadingPrefab);
			// New instances start in the off state so the first ShowSelf animates in from hidden.
			target.CleanButton();
			return target;
		}
		
		ShopLoadingButton InstantiateConnection()
		{
			var target = instantiator.InstantiatePrefabForComponent<ShopLoadingButton>(connectionPrefab);
			target.CleanButton();
			return target;
		}
	}

	[SerializeField] string poolId = string.Empty;
	public object PoolId
	{
		get
		{
			// An empty serialized id maps to null, so this button is pooled without a named key.
			if (!string.IsNullOrEmpty(poolId))
				return poolId;
			else
				return null;
		}
	}
	
	public Animator Animator;
	
	ShopPanelFlow shopPanel;
	[SwitchBladeInject] PoolingService pool;
	[SwitchBladeInject] FillableSlotAvatarSprite.Factory avatarFactory;
	IFillableSlotAvatar slotAvatar;
	[SwitchBladeInject] MMMLocalizationHelper localizationHelper;
	
	public RectTransform RectTransform
	{
		get
		{
			return GetComponent<RectTransform>();
		}
	}

	public IPromise HideSelf()
	{
		Deferred deferred = new Deferred();
		StartCoroutine(AnimationExit(deferred));
		return deferred;
	}
	
	public void Finish()
	{
		CleanButton();
		// Releases under PoolId so the button returns to the same key it was claimed from.
		pool.Release(this, PoolId);
	}
	
	void OnDisable()
	{
		// Stops any running show or hide coroutine, whose promise is then never resolved.
		StopAllCoroutines();
	}

	IEnumerator AnimationExit(Deferred toResolve = null)
	{
		Animator.SetBool("Active", false);
		// Clearing Active triggers the exit, and the loop polls once per frame on layer 0 until
		// the off state is current.
		while (!Animator.GetCurrentAnimatorStateInfo(0).IsName("ShopPurchasableButtonOff"))
		{
			yield return null;
		}
		CleanButton();
		if(toResolve != null)
		{
			toResolve.Resolve();
		}
	}
	
	public IPromise ShowSelf(bool immediate = false)
	{
		Deferred deferred = new Deferred();
		StartCoroutine(AnimationEnter(deferred, immediate));
		return deferred;
	}
	
	IEnumerator AnimationEnter(Deferred toResolve, bool immediate = false)
	{
		// With immediate set the coroutine never yields, so the promise is already resolved when
		// ShowSelf returns.
		Animator.SetBool("Active", true);
		if(immediate)
		{
			Animator.Play("ShopPurchasableButtonIdle");
		}
		else
		{
			// Waits until idle is the current state and no transition is running, so the promise
			// does not resolve during a blend.
			while (!Animator.GetCurrentAnimatorStateInfo(0).IsName("ShopPurchasableButtonIdle") || Animator.IsInTransition(0))
			{
				yield return null;
			}
		}
		toResolve.Resolve();
	}
	
	void CleanButton()
	{
		Animator.Play("ShopPurchasableButtonOff");
	}
}
