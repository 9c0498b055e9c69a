/// <summary>
/// Specifies a weapon by its base definition, star tier and level, all get-only.
/// </summary>
public interface IWeaponTemplate
{
    IWeaponBase weaponBase { get; }

    int StarTier { get; }

    int Level { get; }
}
