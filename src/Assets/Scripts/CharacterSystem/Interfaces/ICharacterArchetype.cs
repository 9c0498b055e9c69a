/// <summary>
/// Read-only integer offsets for character and weapon star tiers and levels.
/// </summary>
public interface ICharacterArchetype
{
    int CharacterStarTierOffset { get; }
    int CharacterLevelOffset { get; }
    int WeaponStarTierOffset { get; }
    int WeaponLevelOffset { get; }
}
