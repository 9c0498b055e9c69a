/*
 * Shows one reward tier as a row of avatars. It also acts as the IStarTierProvider, announcing the
 * tier through OnTierUpdate at the end of each Configure. Configure sizes the holder list to the
 * avatar count, keeping the template holder first, and creates one avatar per holder. ReturnToPool
 * releases those avatars and then this component to the pool.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util;

public class TierRewardComp : SwitchBladeInitializableBehaviour, IStarTierProvider
{
	[SwitchBladeInject]
	private PoolingService pool;

	[SwitchBladeInject]
	IInstantiator instantiator;

	public GameObject AvatarHolderTemplate;

	[SwitchBladeInject]
	FillableSlotAvatarSprite.Factory avatarFactory;

	public GameObject SpacingElement;

	List<RectTransform> activeAvatarHolders = new List<RectTransform>();
	List<IFillableSlotAvatar> activeAvatars = new List<IFillableSlotAvatar>();

	// Not applicable for this.
	public int Current { get { return 1; } }
	/// <summary>
	/// Starting with an empty delegate lets Configure raise the event without a null check when
	/// there are no subscribers.
	/// </summary>
	public event Action<int> OnTierUpdate = delegate { };

	protected override void Initialized()
	{
		activeAvatarHolders.Add(AvatarHolderTemplate.GetComponent<RectTransform>());
	}

	public void Configure(List<IUIItemResource> avatars, int tier)
	{
		Initialize();

		SpacingElement.SetActive(true);

		while (activeAvatarHolders.Count < avatars.Count)
		{
			RectTransform newAvatar = instantiator.InstantiatePrefab(AvatarHolderTemplate).GetComponent<RectTransform>();
			newAvatar.transform.SetParent(AvatarHolderTemplate.transform.parent, false);
			newAvatar.transform.localScale = Vector3.one;
			activeAvatarHolders.Add(newAvatar);
		}
		// Never drops below one holder, so the template survives. For example, 3 holders and 1
		// avatar destroys two clones, and 0 avatars still leaves the template.
		while (activeAvatarHolders.Count > avatars.Count && activeAvatarHolders.Count > 1)
		{
			int lastIndex = activeAvatarHolders.Count - 1;
			activeAvatarHolders[lastIndex].gameObject.GameplayDestroy();
			activeAvatarHolders.RemoveAt(lastIndex);
		}
		for (int i = 0; i < avatars.Count; i++)
		{
			// Avatars accumulate in this list until ReturnToPool releases them, last to first.
			activeAvatars.Add((IFillableSlotAvatar)avatarFactory.Create(avatars[i].AvatarResourcePath, activeAvatarHolders[i], true));
		}
		OnTierUpdate(tier);
	}

	public void DisableSpacingElement()
	{
		SpacingElement.SetActive(false);
	}

	public void ReturnToPool()
	{
		while (activeAvatars.Count > 0)
		{
			int last = activeAvatars.Count - 1;
			activeAvatars[last].ReturnToPool();
			activeAvatars.RemoveAt(last);
		}
		pool.Release(this);
	}

	public class Factory : IFactory<RectTransform, List<IUIItemResource>, int, TierRewardComp>
	{
		private IInstantiator instantiator;
		private PoolingService pool;

		Transform poolRoot;

		GameObject template;

		public Factory(IInstantiator instantiator, PoolingService pool, Transform poolRoot)
		{
			this.instantiator = instantiator;
			this.pool = pool;
			this.poolRoot = poolRoot;
		}

		/// <summary>
		/// No instances are pre-built here; Claim is given Instantiate to create them.
		/// </summary>
		public TierRewardComp Instantiate()
		{
			if (template == null)
			{
				InfoPanelCrystal infoPanelPrefab = Resources.Load<InfoPanelCrystal>("Prefabs/UI/InfoPanelCrystal");
				template = infoPanelPrefab.TierRewardTemplate.gameObject;
			}
			TierRewardComp newObj = instantiator.InstantiatePrefabForComponent<TierRewardComp>(template);
			newObj.pool = pool;
			return newObj;
		}

		public TierRewardComp Create(RectTransform param1, List<IUIItemResource> param2, int param3)
		{
			var comp = pool.Claim<TierRewardComp>(Instantiate, poolRoot);
			// Passing false for worldPositionStays keeps the local layout values when the
			// component moves under the given RectTransform.
			comp.transform.SetParent((Transform)param1, false);
			comp.transform.localScale = Vector3.one;
			comp.Configure(param2, param3);
			return comp;
		}
	}
}
