/*
 * Returns the Sprite icon associated with a given DamageType.
 */
using UnityEngine;

public interface ICombatColourIconMapper
{
    Sprite GetIconForDamageType(DamageType damageType);
}
