/*
 * Publishes counts of new crystals, characters and weapons as observables, each lowered by the
 * number of outstanding override lenses of its kind. The public properties call Initialize before
 * returning their fields, so the observables exist on first access. RequestOverrideLens picks a
 * lens manager by the element's exact runtime type and recomputes all totals immediately and again
 * when the lens completes. GetObservable and GetSprite map the breadcrumb type to an observable or
 * to an icon loaded from Resources.
 */
using System.Linq;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util;
using DALRARA.SwitchBlade.Util.Lenses;
using UnityEngine;
using Zenject;

public class BreadcrumbManager : SwitchBladeInitializableBehaviour
{
    [SwitchBladeInject]
    Inventory inventory;

    ObservableStruct<int> newCrystals;
    /// <summary>
    /// Initialize runs before the field is returned, so a caller that arrives before normal
    /// initialization still gets a constructed observable.
    /// </summary>
    public ObservableStruct<int> NewCrystals { get { Initialize(); return newCrystals; } }
    ObservableStruct<int> newCharacters;
    public ObservableStruct<int> NewCharacters { get { Initialize(); return newCharacters; } }
    ObservableStruct<int> newWeapons;
    public ObservableStruct<int> NewWeapons { get { Initialize(); return newWeapons; } }

    LensManager<Lens> countOverrideCrystals;
    LensManager<Lens> countOverrideCharacters;
    LensManager<Lens> countOverrideWeapons;

    protected override void Initialized()
    {
        newCrystals = new ObservableStruct<int>(inventory.GetNewCrystalCount(), null);
        newCharacters = new ObservableStruct<int>(inventory.GetNewCharacterCount(), null);
        newWeapons = new ObservableStruct<int>(inventory.GetNewWeaponCount(), null);
        countOverrideCrystals = new LensManager<Lens>();
        countOverrideCharacters = new LensManager<Lens>();
        countOverrideWeapons = new LensManager<Lens>();
    }

    public Lens RequestOverrideLens(ISelectableElement fromType)
    {
        Lens result = null;
        // The exact type comparison means subclasses of these wrappers match none of the branches.
        if (fromType.GetType() == typeof(SelectableCharacterWrapper))
        {
            result = countOverrideCharacters.CreateLens();
        }
        if (fromType.GetType() == typeof(SelectableCrystalWrapper))
        {
            result = countOverrideCrystals.CreateLens();
        }
        if (fromType.GetType() == typeof(SelectableWeaponWrapper))
        {
            result = countOverrideWeapons.CreateLens();
        }
        result.Always(delegate ()
        {
            UpdateTotals();
        });
        // The new lens is already counted here. For example, 5 new characters with one override
        // give 4, and the total is recomputed when the lens completes.
        UpdateTotals();
        return result;
    }

    public IObservableValue<int> GetObservable(BreadcrumbType fromType)
    {
        switch (fromType)
        {
            case BreadcrumbType.CRYSTAL:
                {
                    return NewCrystals;
                }
            case BreadcrumbType.CHARACTER:
                {
                    return NewCharacters;
                }
            case BreadcrumbType.WEAPON:
                {
                    return NewWeapons;
                }
        }
        // Returns null for any type not listed.
        return null;
    }

    public Sprite GetSprite(BreadcrumbType fromType)
    {
        switch (fromType)
        {
            case BreadcrumbType.CRYSTAL:
                {
                    // Each call loads the sprite from Resources again.
                    return Resources.Load<Sprite>("Sprites/notification_symbol_crystal");
                }
            case BreadcrumbType.CHARACTER:
                {
                    return Resources.Load<Sprite>("Sprites/notification_symbol_monster");
                }
            case BreadcrumbType.WEAPON:
                {
                    return Resources.Load<Sprite>("Sprites/notification_symbol_weapon");
                }
        }
        return null;
    }

    public void UpdateTotals()
    {
        // Each count is the inventory total minus that kind's open override lenses, recomputed for
        // all three kinds on every call.
        newCrystals.UpdateValue(inventory.GetNewCrystalCount() - countOverrideCrystals.Lenses.Count);
        newCharacters.UpdateValue(inventory.GetNewCharacterCount() - countOverrideCharacters.Lenses.Count);
        newWeapons.UpdateValue(inventory.GetNewWeaponCount() - countOverrideWeapons.Lenses.Count);
    }
}
