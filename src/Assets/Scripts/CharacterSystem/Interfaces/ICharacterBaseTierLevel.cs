/// <summary>
/// Pairs a character base asset with a chosen star tier and level.
/// </summary>
public interface ICharacterBaseTierLevel
{
    CharacterBaseScriptable CharacterBase { get; }
    int StarTier { get; }
    int Level { get; }
}
