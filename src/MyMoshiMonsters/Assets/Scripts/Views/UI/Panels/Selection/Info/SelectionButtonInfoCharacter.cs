/*
 * Shows a selectable character's level and star sprite inside a selection button, and recycles
 * these views through a shared pool. The nested Factory warms two pools, a default one and one
 * keyed "highRes". Create claims a view from one of them, calls Configure, then reparents the
 * view. Configure subscribes RefreshInfo to the element's onChange, so the labels redraw on every
 * change. ReturnToPool removes that handler before release, and each Configure should be matched
 * by one ReturnToPool so a reused view never listens to two elements.
 */
using UnityEngine;
using DALRARA.SwitchBlade.Util;
using Zenject;
using UnityEngine.UI;
using System.Collections.Generic;
using TMPro;

public class SelectionButtonInfoCharacter : MonoBehaviour, ISelectionButtonInfo
{
	[SerializeField] TextMeshProUGUI LevelText;
	[SerializeField] Image StarImage;

	PoolingService pool;
	/// <summary>
	/// Left null for default instances and set to "highRes" by InstantiateHighRes, so Release
	/// returns each view to the key it was claimed from.
	/// </summary>
	object poolId;

	SelectableCharacterWrapper character;
	public List<Sprite> StarSprites;

	public void Configure(ISelectableElement withElement)
	{
		character = withElement as SelectableCharacterWrapper;

		character.onChange += RefreshInfo;

		RefreshInfo();
	}

	private void RefreshInfo()
	{
		LevelText.text = character.Level.ToString();
		// Star ratings are one-based: a rating of 3 picks StarSprites[2], so the list needs at
		// least StarRating entries.
		StarImage.sprite = StarSprites[character.StarRating - 1];
	}

	public void ReturnToPool()
	{
		character.onChange -= RefreshInfo;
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
			SelectionButtonInfoCharacter o;
			if (highRes)
			{
				o = pool.Claim(this.InstantiateHighRes, poolRoot, Vector3.zero, "highRes"); // Spawn SelectionButtonInfoCharacter from pool
				o.GetComponent<ManagerArtDepthController>().SetDepthHandler(depthHandler);
			}
			else
			{
				o = pool.Claim(this.Instantiate, poolRoot, Vector3.zero); // Spawn SelectionButtonInfoCharacter from pool
			}
			
			o.Configure(withElement);
			o.transform.SetParent(parent, false);
			o.transform.localScale = Vector3.one;
			return o;
		}

		private SelectionButtonInfoCharacter Instantiate()
		{
			SelectionButtonInfoCharacter o = this.instantiator.InstantiatePrefabResourceForComponent<SelectionButtonInfoCharacter>("Prefabs/UI/SelectionButtonInfoCharacter");
			o.pool = pool;
			return o;
		}

		private SelectionButtonInfoCharacter InstantiateHighRes()
		{
			SelectionButtonInfoCharacter o = this.instantiator.InstantiatePrefabResourceForComponent<SelectionButtonInfoCharacter>("Prefabs/UI/SelectionButtonInfoCharacterHighRes");
			o.pool = pool;
			o.poolId = "highRes";
			return o;
		}
	}
}
