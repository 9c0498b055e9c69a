/*
 * Exposes tile colour preferences and a method that picks one DamageType at random.
 */
using System.Collections.Generic;

public interface ICharacterColourPreference
{
    IEnumerable<TileColourPreference> TileColourPreferences { get; }
    DamageType ChooseRandomTile();
}
