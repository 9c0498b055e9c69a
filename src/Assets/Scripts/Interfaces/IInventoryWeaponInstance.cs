/// <summary>
/// Groups an inventory weapon's representation, progress, item information and weapon details.
/// </summary>
public interface IInventoryWeaponInstance
{
    IWeaponRepresentation Representation { get; }
    IWeaponProgress Progress { get; }
    IInventoryItemInformation ItemInformation { get; }
    IWeaponInformation WeaponInformation { get; }
}
