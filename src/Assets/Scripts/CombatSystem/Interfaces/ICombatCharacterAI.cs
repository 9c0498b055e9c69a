/*
 * Minimum and maximum match counts and tiles per match for a character AI, with a separate set for
 * mayhem mode. ChoseRandomTile picks a DamageType, and its flag selects whether the mayhem
 * override applies.
 */
using UnityEngine;

public interface ICombatCharacterAI
{
    int MinMatch { get; }
    int MaxMatch { get; }
    int MinTilePerMatch { get; }
    int MaxTilePerMatch { get; }

    int MayhemMinMatch { get; }
    int MayhemMaxMatch { get; }
    int MayhemMinTilePerMatch { get; }
    int MayhemMaxTilePerMatch { get; }
    int MayhemPointsPerTurn { get; }

    bool StartsInMayhemMode { get; }
    
    DamageType ChoseRandomTile(bool useMayhemOverride);
}
