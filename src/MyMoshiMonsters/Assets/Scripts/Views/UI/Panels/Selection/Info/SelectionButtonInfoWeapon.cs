/*
 * Shows a weapon's category icon and star sprite inside a selection button, with views recycled
 * through a default pool and a "highRes" pool warmed by the nested Factory. Create claims from one
 * pool, configures the view, then reparents it under the given area. The category sprite is chosen
 * once in Configure. RefreshInfo runs at once and then on each onChange of the wrapper, and it
 * updates only the star sprite. ReturnToPool removes that handler before releasing to the key
 * stored in poolId.
 */
using UnityEngine;
using DALRARA.SwitchBlade.Util;
using Zenject;
using UnityEngine.UI;
using System.Collections.Generic;

public class SelectionButtonInfoWeapon : MonoBehaviour, ISelectionButtonInfo
{
	[SerializeField] Image categoryImage;
	[SerializeField] Sprite abilitySprite;
	[SerializeField] Sprite weaponSprite;
	[SerializeField] Image StarImage;

	public List<Sprite> StarSprites;

	SelectableWeaponWrapper weapon;
	PoolingService pool;
	object poolId;

	public void Configure(ISelectableElement withElement)
	{
		// A direct cast, so an element of another type throws InvalidCastException here.
		weapon = (SelectableWeaponWrapper)withElement;

		switch (weapon.WeaponType)
		{
			case WeaponType.ability:
				categoryImage.sprite = abilitySprite;
				break;
			case WeaponType.weapon:
				categoryImage.sprite = weaponSprite;
				break;
			default:
				// Any other WeaponType clears the sprite, so a pooled view does not keep the
				// previous weapon's icon.
				categoryImage.sprite = null;
				break;
		}

		weapon.onChange += RefreshInfo;

		RefreshInfo();
	}

	private void RefreshInfo()
	{
		// StarRating 1 maps to StarSprites[0], so a rating of 4 needs at least four sprites.
		StarImage.sprite = StarSprites[weapon.StarRating - 1];
	}

	public void ReturnToPool()
	{
		weapon.onChange -= RefreshInfo;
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
			SelectionButtonInfoWeapon o;
			if (highRes)
			{
				o = pool.Claim(this.InstantiateHighRes, poolRoot, Vector3.zero, "highRes"); // Spawn SelectionButtonInfoWeapon from pool
				o.GetComponent<ManagerArtDepthController>().SetDepthHandler(depthHandler);
			}
			else
			{
				o = pool.Claim(this.Instantiate, poolRoot, Vector3.zero); // Spawn SelectionButtonInfoWeapon from pool
			}
			
			o.Configure(withElement);
			o.transform.SetParent(parent, false);
			o.transform.localScale = Vector3.one;
			return o;
		}

		private SelectionButtonInfoWeapon Instantiate()
		{
			SelectionButtonInfoWeapon o = this.instantiator.InstantiatePrefabResourceForComponent<SelectionButtonInfoWeapon>("Prefabs/UI/SelectionButtonInfoWeapon");
			o.pool = pool;
			return o;
		}

		private SelectionButtonInfoWeapon InstantiateHighRes()
		{
			SelectionButtonInfoWeapon o = this.instantiator.InstantiatePrefabResourceForComponent<SelectionButtonInfoWeapon>("Prefabs/UI/SelectionButtonInfoWeaponHighRes");
			o.pool = pool;
			o.poolId = "highRes";
			return o;
		}
	}
}
