/*
 * Shows a crystal's countdown, or a localized ready label once no time remains, inside a selection
 * button, and recycles these views through a pool. The nested Factory warms a default pool and a
 * "highRes" pool. Create claims from the matching pool, configures the view and reparents it, and
 * only the high-res prefab is given the depth handler. Configure subscribes RefreshInfo to the
 * wrapper's onChange, and ReturnToPool removes it before release. The text changes only when
 * onChange fires, since nothing here polls the timer.
 */
using UnityEngine;
using DALRARA.SwitchBlade.Util;
using System;
using Zenject;
using UnityEngine.UI;
using TMPro;
using DALRARA.SwitchBlade;

public class SelectionButtonInfoCrystal : MonoBehaviour, ISelectionButtonInfo
{
	[SerializeField] TextMeshProUGUI TimerText;
	[SerializeField] Image CrystalIconImage;
	[SerializeField] Color ReadyColor = Color.green;
	
	PoolingService pool;
	object poolId;

	SelectableCrystalWrapper crystal;

	public Sprite CrystalClock;
	public Sprite CrystalReady;

	[SwitchBladeInject]
	MMMLocalizationHelper localizationHelper;

	public void Configure(ISelectableElement withElement)
	{
		crystal = withElement as SelectableCrystalWrapper;

		crystal.onChange += RefreshInfo;

		RefreshInfo();
	}

	private void RefreshInfo()
	{
		// Ready means exactly zero remaining time. Both branches set the sprite and both colours,
		// so a pooled view reused for another crystal keeps nothing of its last state.
		bool isReady = crystal.GetRemainingTime() == 0;
		if (isReady) {
			CrystalIconImage.sprite = CrystalReady;
			CrystalIconImage.color = ReadyColor;

			TimerText.text = localizationHelper.GetLocalizedString ("panel_selection_crystal_ready", LocalizedTextCategory.menu.ToString()).ToUpper();
			TimerText.color = ReadyColor;

		} else {
			CrystalIconImage.sprite = CrystalClock;
			CrystalIconImage.color = Color.white;

			TimerText.text = crystal.GetCurrentTimerValue(true);
			TimerText.color = Color.white;
		}
	}

	public void ReturnToPool()
	{
		crystal.onChange -= RefreshInfo;
		pool.Release(this, poolId);
	}

	public class Factory
	{
		private IInstantiator instantiator;
		private PoolingService pool;
		private Transform poolRoot;

		public Factory(PoolingService pool, IInstantiator instantiator, Transform test)
		{
			this.pool = pool;
			this.instantiator = instantiator;
			this.poolRoot = test;
			this.pool.Warm(this.Instantiate, 10);
			this.pool.Warm(this.InstantiateHighRes, 1, "highRes");
		}

		public ISelectionButtonInfo Create(ISelectableElement withElement, RectTransform parent, CanvasCameraDepthHandler depthHandler, bool highRes)
		{
			SelectionButtonInfoCrystal o;
			if (highRes)
			{
				o = pool.Claim(this.InstantiateHighRes, poolRoot, Vector3.zero, "highRes"); // Spawn SelectionButtonInfoCrystal from pool
				o.GetComponent<ManagerArtDepthController>().SetDepthHandler(depthHandler);
			}
			else
			{
				o = pool.Claim(this.Instantiate, poolRoot, Vector3.zero); // Spawn SelectionButtonInfoCrystal from pool
			}

			o.Configure(withElement);
			// Passing false keeps the view's local position values instead of preserving its world
			// position, and the scale is then forced back to one.
			o.transform.SetParent(parent, false);
			o.transform.localScale = Vector3.one;
			return o;
		}

		private SelectionButtonInfoCrystal Instantiate()
		{
			SelectionButtonInfoCrystal o = this.instantiator.InstantiatePrefabResourceForComponent<SelectionButtonInfoCrystal>("Prefabs/UI/SelectionButtonInfoCrystal");
			o.pool = pool;
			return o;
		}

		private SelectionButtonInfoCrystal InstantiateHighRes()
		{
			SelectionButtonInfoCrystal o = this.instantiator.InstantiatePrefabResourceForComponent<SelectionButtonInfoCrystal>("Prefabs/UI/SelectionButtonInfoCrystalHighRes");
			o.pool = pool;
			o.poolId = "highRes";
			return o;
		}
	}
}
