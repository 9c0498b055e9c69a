/*
 * A pooled avatar slot in the lottery display. Factory.Create claims an instance from the pool,
 * building new ones from a template found inside a prefab loaded from Resources, and assigns the
 * item resource. SetActive(true) creates the avatar sprite from that resource; SetActive(false)
 * returns the sprite and releases this avatar back to the pool.
 */
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class ProgressionMapLotteryAvatar : SwitchBladeInitializableBehaviour
{
	[SwitchBladeInject]
	private PoolingService pool;

	[SwitchBladeInject]
	private FillableSlotAvatarSprite.Factory spriteFactory; 
	private FillableSlotAvatarSprite currentAvatar;
	private IUIItemResource resource;

	private RectTransform rectTransform;

	public class Factory
	{
		[SwitchBladeInject]
		private PoolingService pool;

		[SwitchBladeInject]
		private IInstantiator instantiator;

		[SwitchBladeInject]
		private Transform root;

		private GameObject template;

		private ProgressionMapLotteryAvatar Instantiate()
		{
			if (template == null)
			{
				// The template is loaded once and cached per factory instance.
				template =
					Resources.Load<GameObject>("Prefabs/UI/ProgressionMapPanel")
						.GetComponentInChildren<ProgressionMapLotteryAvatar>().gameObject;
			}

			var inst = instantiator.InstantiatePrefabForComponent<ProgressionMapLotteryAvatar>(template);
			return inst;
		}

		public ProgressionMapLotteryAvatar Create(IUIItemResource withResource)
		{
			var avatar = pool.Claim<ProgressionMapLotteryAvatar>(Instantiate, root, Vector3.zero, null);
			// Create sets the resource on every claim, so a reused instance shows the new item.
			avatar.resource = withResource;
			return avatar;
		}
	}

	protected override void Initialized()
	{
		rectTransform = gameObject.GetComponent<RectTransform>();
	}

	public void SetActive(bool setTo)
	{
		if (setTo)
		{
			// The sprite is created at most once per activation; repeated true calls do nothing.
			if (currentAvatar == null)
			{
				currentAvatar = spriteFactory.Create(resource.AvatarResourcePath, rectTransform, true);
			}
		}
		else
		{
			if (currentAvatar != null)
			{
				currentAvatar.ReturnToPool();
				currentAvatar = null;
			}
			// The avatar is released to the pool even if no sprite was ever created.
			pool.Release(this, null);
		}
	}
}
