/// <summary>
/// Pairs a character's localized display name with its base definition.
/// </summary>
public interface ICharacterRepresentation
{
    string LocalizedName { get; }
    ICharacterBase CharacterBase { get; }
}
