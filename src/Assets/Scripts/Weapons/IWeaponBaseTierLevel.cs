/*
 * Pairs a weapon base asset with a star tier and a level, all read-only.
 */
using UnityEngine;

public interface IWeaponBaseTierLevel
{
    WeaponBaseScriptable WeaponBase { get; }

    int StarTier { get; }

    int Level { get; }
}
