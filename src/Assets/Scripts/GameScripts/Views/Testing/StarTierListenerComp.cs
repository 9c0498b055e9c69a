/*
 * Shows a star tier as a row of star objects. Once enabled, it subscribes to the injected tier
 * provider. On each update it clones StarTemplate or destroys the newest stars until their count
 * matches the tier, and the scene template counts as the first star.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Zenject;
using DALRARA.SwitchBlade;

public class StarTierListenerComp : SwitchBladeInitializableBehaviour
{
	[SwitchBladeInject]
	private IStarTierProvider tierProvider;

	[SwitchBladeInject]
	private IInstantiator instantiator;

	public GameObject StarTemplate;

	List<GameObject> activeStars;

	public GameObject DisableHandle;

	protected override void Initialized()
	{
		activeStars = new List<GameObject>();
		activeStars.Add(StarTemplate);
		if (isActiveAndEnabled)
		{
			InitializedThenEnabled();
		}
	}

	protected override void InitializedThenEnabled()
	{
		tierProvider.OnTierUpdate += Configure;
		Configure(tierProvider.Current);
	}

	void OnDisable()
	{
		tierProvider.OnTierUpdate -= Configure;
	}

	private void Configure(int withNumber)
	{
		DisableHandle.SetActive(withNumber > 0);
		// A zero tier only hides DisableHandle, and the existing stars are left as they are.
		if (withNumber == 0) return;
		while (activeStars.Count < withNumber)
		{
			GameObject star = instantiator.InstantiatePrefab(StarTemplate, StarTemplate.transform.parent);
			activeStars.Add(star);
		}
		while (activeStars.Count > withNumber)
		{
			GameObject toRemove = activeStars[activeStars.Count - 1];
			activeStars.Remove(toRemove);
			toRemove.GameplayDestroy();
		}
	}
}
