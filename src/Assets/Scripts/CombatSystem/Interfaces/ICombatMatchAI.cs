/// <summary>
/// Minimum and maximum matches per round and tiles per match for AI play.
/// </summary>
public interface ICombatMatchAI
{
    int MinMatchesPerRound { get; }
    int MaxMatchesPerRound { get; }
    int MinTilePerMatch { get; }
    int MaxTilePerMatch { get; }
}
