/*
 * An inventory character that combines its representation, observable progress, item information
 * and equipped weapon slots, and raises an event when its weapons change.
 */
using System.Collections;
using System.Collections.Generic;

public interface IInventoryCharacterInstance
{
    ICharacterRepresentation Representation { get; }
    ICharacterProgress Progress { get; }
    IInventoryItemInformation ItemInformation { get; }
    IList<IWeaponSlot> EquippedWeapons { get; }

    event CharacterWeaponChanged CharacterWeaponChanged;
}
