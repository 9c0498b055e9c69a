/*
 * Builds WeaponInstanceRecipe values that pair a weapon's display data with its star tier, level
 * and XP. One factory starts from a weapon base: it looks up a localized name from the base's
 * LocalizedID plus "_name" and creates new progress. The other factory takes the instance ID,
 * representation and progress of an existing inventory weapon. The installer binds both factories
 * as singles so they can be injected. WeaponProgress exposes its values as read-only observables,
 * while MutableWeaponProgress exposes the ObservableStruct objects themselves.
 */
using System;
using DALRARA.SwitchBlade.Util;
using DALRARA.SwitchBlade.Util.RandomGenerator;
using UnityEngine;
using Zenject;

public class WeaponInstanceRecipe
{
	public class FactoryFromBase : IFactory<IWeaponBase, int, int, WeaponInstanceRecipe>
	{
		private MMMLocalizationHelper localizationHelper;

		public FactoryFromBase(MMMLocalizationHelper localizationHelper)
		{
			this.localizationHelper = localizationHelper;
		}

		public WeaponInstanceRecipe Create(IWeaponBase weaponBase, int starTier, int level)
		{
			var recipe = new WeaponInstanceRecipe();

			var name = localizationHelper.GetLocalizedString(weaponBase.LocalizedID + "_name", LocalizedTextCategory.content.ToString());
			recipe.Representation = new WeaponRepresentation(name, weaponBase);

			// Progress starts with zero XP; the caller supplies the star tier and level.
			recipe.Progress = new WeaponProgress(starTier, level);

			return recipe;
		}
	}

	public class FactoryFromInventoryWeapon : IFactory<IInventoryWeaponInstance, WeaponInstanceRecipe>
	{
		private Inventory inventory;
		private MMMLocalizationHelper localizationHelper;

		public FactoryFromInventoryWeapon(Inventory inventory, MMMLocalizationHelper localizationHelper)
		{
			this.inventory = inventory;
			this.localizationHelper = localizationHelper;
		}

		public WeaponInstanceRecipe Create(IInventoryWeaponInstance inventoryWeapon)
		{
			var recipe = new WeaponInstanceRecipe();

			// Only this factory sets InstanceID; recipes built from a weapon base keep the empty
			// default.
			recipe.InstanceID = inventoryWeapon.ItemInformation.InstanceID;

			var name = localizationHelper.GetLocalizedString(inventoryWeapon.Representation.WeaponBase.LocalizedID + "_name", LocalizedTextCategory.content.ToString());
			recipe.Representation = inventoryWeapon.Representation;

			recipe.Progress = inventoryWeapon.Progress;

			return recipe;
		}
	}

	public string InstanceID = string.Empty;

	public IWeaponProgress Progress;

	public IWeaponRepresentation Representation;
}

public class WeaponInstanceRecipeFactoryInstaller : Installer<WeaponInstanceRecipeFactoryInstaller>
{
	public override void InstallBindings()
	{
		Container.Bind<WeaponInstanceRecipe.FactoryFromBase>().AsSingle();
		Container.Bind<WeaponInstanceRecipe.FactoryFromInventoryWeapon>().AsSingle();
	}
}

public class WeaponProgress : IWeaponProgress
{
	/// <summary>
	/// Writes the arguments into observables created with the defaults 1, 1 and 0, so a call with
	/// no arguments keeps those values.
	/// </summary>
	public WeaponProgress(int starTier = 1, int level = 1, int xp = 0)
	{
		this.starTier.UpdateValue(starTier);
		this.level.UpdateValue(level);
		this.xp.UpdateValue(xp);
	}

	public IObservableValue<int> StarTier => starTier;

	public IObservableValue<int> Level => level;

	public IObservableValue<int> XP => xp;

	private ObservableStruct<int> starTier = new ObservableStruct<int>(1);
	private ObservableStruct<int> level = new ObservableStruct<int>(1);
	private ObservableStruct<int> xp = new ObservableStruct<int>(0);
}

public class MutableWeaponProgress : IWeaponProgress
{
	public MutableWeaponProgress(int starTier = 1, int level = 1, int xp = 0)
	{
		StarTier = new ObservableStruct<int>(starTier);
		Level = new ObservableStruct<int>(level);
		XP = new ObservableStruct<int>(xp);
	}



	/// <summary>
	/// The setters are private, but the getter returns the ObservableStruct itself, so callers can
	/// update the value. The explicit interface members below return the same objects as read-only
	/// views.
	/// </summary>
	public ObservableStruct<int> StarTier { get; private set; }


	public ObservableStruct<int> Level { get; private set; }


	public ObservableStruct<int> XP { get; private set; }

	IObservableValue<int> IWeaponProgress.StarTier => StarTier;

	IObservableValue<int> IWeaponProgress.Level => Level;

	IObservableValue<int> IWeaponProgress.XP => XP;

}

public class WeaponRepresentation : IWeaponRepresentation
{
	public WeaponRepresentation(string localizedName, IWeaponBase weaponBase)
	{
		LocalizedName = localizedName;
		WeaponBase = weaponBase;
	}

	public string LocalizedName { get; private set; }

	public IWeaponBase WeaponBase { get; private set; }
}
