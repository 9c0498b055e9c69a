/// <summary>
/// Settings for a quick-play encounter: a difficulty value and a cap on opponents.
/// </summary>
public struct QuickPlayEncounterConfig
{
    public float Difficulty;
    public int MaxOpponents;
}
