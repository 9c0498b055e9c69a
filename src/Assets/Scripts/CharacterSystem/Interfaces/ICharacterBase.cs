/*
 * A character's static definition. It holds identifiers and Spine art placement for the normal UI,
 * the full UI and combat, plus a background music reference, one growth object per combat stat,
 * tier bonuses and weapon slot information. It extends IUIItemResource, so implementers must also
 * satisfy that contract.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public interface ICharacterBase : IUIItemResource
{
    string BaseID { get; }
    string LocalizedID { get; }

    string SpineResourcePath { get; }
    Vector2 SpineOffsetUI { get; }
    float SpineZoomUI { get; }
    Vector2 SpineOffsetFullUI { get; }
    float SpineZoomFullUI { get; }
    float SpineScaleCombat { get; }
    
    IWeakAssetReference CharacterBackgroundMusicWeakReference { get; }

    CombatBaseStatGroupScriptable CombatBaseStatGroup { get; }
    /// <summary>
    /// Each stat has its own growth object, and ICombatBaseStatGrowth.StatValueAtLevel turns a base
    /// stat and a level into an int.
    /// </summary>
    ICombatBaseStatGrowth HealthStatGrowth { get; }
    ICombatBaseStatGrowth RedDamageStatGrowth { get; }
    ICombatBaseStatGrowth GreenDamageStatGrowth { get; }
    ICombatBaseStatGrowth BlueDamageStatGrowth { get; }
    ICombatBaseStatGrowth PurpleDamageStatGrowth { get; }
    ICombatBaseStatGrowth MaxAttackStatGrowth { get; }

    CombatTierStatBonusesScriptable CombatTierBonuses { get; }

    IList<IWeaponSlotInformation> WeaponSlotInformation { get; }
}
