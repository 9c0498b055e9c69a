/// <summary>
/// An owned, indexed weapon slot with its slotted item, weapon and damage types, and a change
/// event.
/// </summary>
public interface IWeaponSlot
{
    string Owner { get; }

    int SlotIndex { get; }

    string SlottedItem { get; }

    WeaponType WeaponType { get; }

    DamageType DamageType { get; }

    event SlotChanged SlotChanged;
}
