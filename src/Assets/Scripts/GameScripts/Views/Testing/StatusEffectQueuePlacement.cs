/*
 * A pooled slot in the status effect queue that owns one animated visual. The factory claims a
 * placement, resets its transform under the given parent, stores the sprite and effect type, and
 * then calls Configure, which claims a visual that reads those values. ReturnToPool animates the
 * visual out and releases the slot.
 */
using UnityEngine;
using Zenject;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util;

public class StatusEffectQueuePlacement : MonoBehaviour
{
	[SerializeField]
	RectTransform rectTransform;

	[SwitchBladeInject]
	private PoolingService pool;

	[SwitchBladeInject]
	private StatusEffectQueueVisual.Factory visualFactory;

	StatusEffectQueueVisual visual;

	Sprite sprite;

	StatusEffectVisualType visualType;

	public RectTransform RectTransform
	{
		get
		{
			return rectTransform;
		}
	}

	public Sprite Sprite
	{
		get
		{
			return sprite;
		}
	}

	public StatusEffectVisualType VisualType
	{
		get
		{
			return visualType;
		}
	}

	public void Configure(bool isRightSide)
	{
		// The visual is parented to the placement's grandparent rather than to the placement. It
		// therefore does not jump with the slot and instead catches up through its own smoothed
		// UpdatePosition.
		visual = visualFactory.Create(this);
		visual.SetSide(isRightSide);
		visual.transform.SetParent(this.transform.parent.parent);
		visual.transform.localScale = Vector3.one;
		visual.transform.position = this.transform.position;
		visual.AnimateIn();
	}

	public void UpdatePosition()
	{
		if (visual != null)
		{
			visual.UpdatePosition();
		}
	}

	public void ReturnToPool()
	{
		if (visual != null)
		{
			visual.AnimateOutAndReturnToPool();
			// Cleared so a later UpdatePosition call does not touch a visual that is already
			// animating back to the pool.
			visual = null;
		}
		pool.Release(this);
	}

	public class Factory : IFactory<StatusEffectVisualType, Sprite, bool, Transform, StatusEffectQueuePlacement>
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
			pool.Warm(Instantiate, 2);
		}

		public StatusEffectQueuePlacement Create(StatusEffectVisualType visualType, Sprite sprite, bool isRightSide, Transform parent)
		{
			var item = pool.Claim<StatusEffectQueuePlacement>(Instantiate, poolRoot);
			item.transform.SetParent(parent);
			item.transform.localPosition = Vector3.zero;
			item.transform.localScale = Vector3.one;
			// Sprite and type are set before Configure because the new visual reads
			// placement.Sprite during its in-animation.
			item.sprite = sprite;
			item.visualType = visualType;
			item.Configure(isRightSide);
			return item;
		}

		public StatusEffectQueuePlacement Instantiate()
		{
			if (template == null)
			{
				GameObject battleHUDPrefab = Resources.Load<GameObject>("Prefabs/UI/BattleHUD");
				// The template is taken once from the BattleHUD prefab and reused for every later
				// instance.
				template = battleHUDPrefab.GetComponentInChildren<StatusEffectQueuePlacement>().gameObject;
			}
			StatusEffectQueuePlacement newObj = instantiator.InstantiatePrefabForComponent<StatusEffectQueuePlacement>(template);
			return newObj;
		}
	}
}
