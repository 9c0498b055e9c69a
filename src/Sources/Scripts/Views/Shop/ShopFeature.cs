/*
 * Builds pooled shop entries that show a title, a smaller description line and an avatar. The
 * nested factory claims entries from a shared pool, creating them from templates on the
 * ShopPanelFlow resource when the pool needs one, and then configures them. Configure always wipes
 * the previous text and returns any held avatar before applying new data, so a reused entry
 * carries nothing over. Finish clears the entry and releases it back to the pool. The same factory
 * also hands out a loading placeholder and a banner variant through that pool.
 */
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util;
using Payload;
using Zenject;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ShopFeature : SwitchBladeInitializableBehaviour, IFinishableRectContent
{
	public class Factory
	{
		IInstantiator instantiator;
		PoolingService pool;
		Transform poolRoot;
		
		public Factory(IInstantiator instantiator, PoolingService pool, Transform poolRoot)
		{
			this.instantiator = instantiator;
			this.pool = pool;
			this.poolRoot = poolRoot;
			// Asks the pool to warm three plain entries through Instantiate as soon as the factory
			// is constructed.
			pool.Warm(Instantiate, 3);
		}
		
		public IFinishableRectContent CreateLoadingBar()
		{
			// The loading placeholder is returned only through the IFinishableRectContent
			// interface, so the caller can only read its rect and Finish it.
			return pool.Claim(InstantiateLoading, poolRoot, Vector3.zero);
		}
		
		public BannerShopFeature CreateWithBanner(BannerShopFeature.Config config)
		{
			var target = pool.Claim(InstantiateBanner, poolRoot, Vector3.zero);
			target.Configure(config);
			return target;
		}
		
		public ShopFeature Create(Config config)
		{
			var target = pool.Claim(Instantiate, poolRoot, Vector3.zero);
			target.Configure(config);
			return target;
		}
		
		BannerShopFeature InstantiateBanner()
		{
			var shopPanelFlow = Resources.Load<ShopPanelFlow>("Prefabs/UI/ShopPanelFlow");
			var prefab = shopPanelFlow.BannerTemplate.gameObject;
			var instance = instantiator.InstantiatePrefabForComponent<BannerShopFeature>(prefab);
			instance.gameObject.SetActive(true);
			// Configure with no config clears the text and binds no avatar, so a newly created
			// instance starts out blank.
			instance.Configure();
			return instance;
		}
		
		ShopFeature Instantiate()
		{
			var shopPanelFlow = Resources.Load<ShopPanelFlow>("Prefabs/UI/ShopPanelFlow");
			var prefab = shopPanelFlow.FeatureTemplate.gameObject;
			var instance = instantiator.InstantiatePrefabForComponent<ShopFeature>(prefab);
			instance.gameObject.SetActive(true);
			instance.Configure();
			return instance;
		}
		
		ShopFeatureLoading InstantiateLoading()
		{
			var shopPanelFlow = Resources.Load<ShopPanelFlow>("Prefabs/UI/ShopPanelFlow");
			var prefab = shopPanelFlow.LoadingFeatureTemplate.gameObject;
			var instance = instantiator.InstantiatePrefabForComponent<ShopFeatureLoading>(prefab);
			instance.gameObject.SetActive(true);
			return instance;
		}
	}

	public class Config
	{
		public IAvatarLocator AvatarLocator;
		public string LocalizedTitle;
		public string LocalizedDescription;
	}

	public TextMeshProUGUI TitleText;
	public RectTransform AvatarSlot;
	
	ShopPanelFlow shopPanel;
	[SwitchBladeInject] PoolingService pool;
	[SwitchBladeInject] FillableSlotAvatarSprite.Factory avatarFactory;
	IFillableSlotAvatar slotAvatar;
	[SwitchBladeInject] MMMLocalizationHelper localizationHelper;
	
	public RectTransform RectContents
	{
		get
		{
			return GetComponent<RectTransform>();
		}
	}

	/// <summary>
	/// With a null config the entry is only cleared, which is how the factory prepares fresh
	/// instances.
	/// </summary>
	public void Configure(Config config = null)
	{
		CleanButton();
		if(config != null)
		{
			// Uses TextMeshPro rich text to put the description on a new line at 60% size: title
			// "Gems" and description "Best value" give "Gems<br><size=0.6em>Best value</size>".
			TitleText.text = config.LocalizedTitle + "<br><size=0.6em>" + config.LocalizedDescription + "</size>";
			slotAvatar = avatarFactory.Create(config.AvatarLocator, AvatarSlot, true);
		}
	}

	/// <summary>
	/// Returns the avatar to its own pool and nulls the field, so a second clean has nothing left
	/// to release.
	/// </summary>
	void CleanButton()
	{
		TitleText.text = string.Empty;
		if(slotAvatar != null)
		{
			slotAvatar.ReturnToPool();
			slotAvatar = null;
		}
	}

	public void Finish()
	{
		CleanButton();
		pool.Release(this);
	}
}
