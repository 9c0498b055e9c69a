/// <summary>
/// Settings a character uses in mayhem mode, including its own match AI and colour override.
/// </summary>
public interface ICharacterMayhemAI
{
    bool StartsInMayhemMode { get; }
    int MayhemPointsPerTurn { get; }
    ICombatMatchAI MayhemMatchAI { get; }
    ICharacterColourPreference MayhemColourPreferenceOverride { get; }
}
