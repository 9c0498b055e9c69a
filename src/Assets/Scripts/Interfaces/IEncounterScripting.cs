/*
 * Per-encounter setup: a music override, extra tile settings, an optional starting grid flagged by
 * HasStartingGrid, combat logic objects and a guest character.
 */
using System.Collections.Generic;
using UnityEngine;

public interface IEncounterScripting
{
    IWeakAssetReference BackgroundMusicOverrideWeakReference { get; }

    ExtraTileSettingsScriptable ExtraTileSettings { get; }

    MMMTilePattern StartingGrid { get; }
    List<GameObject> CombatLogic { get; }

    bool HasStartingGrid { get; }
    ICharacterBaseTierLevel GuestCharacter { get; }
}
