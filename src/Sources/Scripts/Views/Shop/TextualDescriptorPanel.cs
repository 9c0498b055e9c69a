/*
 * Pooled panel showing a title and a body text, built from the DescriptorPanel template on the
 * ShopPurchaseModal resource. The factory warms one panel, and Create claims a panel and fills it
 * from a Config. Finish blanks both texts and releases the panel to the pool.
 */
using System;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util;
using Payload;
using Zenject;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TextualDescriptorPanel : SwitchBladeInitializableBehaviour, IFinishableRectContent
{
	public class Factory
	{
		IInstantiator instantiator;
		PoolingService pool;
		
		public Factory(IInstantiator instantiator, PoolingService pool)
		{
			this.instantiator = instantiator;
			this.pool = pool;
			pool.Warm(Instantiate, 1);
		}
		
		public TextualDescriptorPanel Create(Config param)
		{
			// Unlike the shop factories, this claim passes no parent transform, only a position.
			var target = pool.Claim(Instantiate, Vector3.zero);
			target.Configure(param);
			return target;
		}
		
		TextualDescriptorPanel Instantiate()
		{
			var shopPanelFlow = Resources.Load<ShopPurchaseModal>("Prefabs/UI/ShopPurchaseModal");
			var prefab = shopPanelFlow.DescriptorPanel.gameObject;
			var instance = instantiator.InstantiatePrefabForComponent<TextualDescriptorPanel>(prefab);
			// The instance is neither activated nor configured here; Create sets its text after
			// claiming it.
			return instance;
		}
	}

	public class Config
	{
		public string LocalizedTitle;
		public string LocalizedText;
	}

	[SwitchBladeInject] PoolingService pool;
	
	Config config;
	[SerializeField] TextMeshProUGUI titleText;
	[SerializeField] TextMeshProUGUI text;
	
	public RectTransform RectContents
	{
		get
		{
			return GetComponent<RectTransform>();
		}
	}
	
	public void Configure(Config config = null)
	{
		// A null config blanks both fields, which is how Finish clears the panel before it is
		// pooled.
		if(config == null)
		{
			titleText.text = String.Empty;
			text.text = String.Empty;
		}
		else
		{
			titleText.text = config.LocalizedTitle;
			text.text = config.LocalizedText;
		}
	}

	public void Finish()
	{
		Configure();
		pool.Release(this);
	}
}
