/*
 * A template bundling what a combat character is built from: base definition, archetype, colour
 * preference, match and mayhem AI, and weapon loadout.
 */
using System.Collections.Generic;

public interface ICombatInstanceTemplate
{
    ICharacterBase CharacterBase { get; }
    ICharacterArchetype CharacterArchtype { get; }
    ICharacterColourPreference CharacterColourPreference { get; }
    ICombatMatchAI CombatMatchAI { get; }
    ICharacterMayhemAI CharacterMayhemAI { get; }
    IList<IWeaponBase> WeaponLoadout { get; }
}
