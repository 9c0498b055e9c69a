using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util;
using UnityEngine;

public class BannerShopFeature : SwitchBladeInitializableBehaviour, IFinishableRectContent
{
	public class Config
	{
		public IAvatarLocator AvatarLocator;
	}

	public RectTransform AvatarSlot;

	[SwitchBladeInject] PoolingService pool;
	[SwitchBladeInject] FillableSlotAvatarSprite.Factory avatarFactory;
	IFillableSlotAvatar slotAvatar;

	public RectTransform RectContents
	{
		get
		{
			return GetComponent<RectTransform>();
		}
	}

	public void Configure(Config config = null)
	{
		CleanBanner();
		if(config != null)
		{
			slotAvatar = avatarFactory.Create(config.AvatarLocator, AvatarSlot, true);
		}
	}

	void CleanBanner()
	{
		if(slotAvatar != null)
		{
			slotAvatar.ReturnToPool();
			slotAvatar = null;
		}
	}

	public void Finish()
	{
		CleanBanner();
		pool.Release(this);
	}
}
