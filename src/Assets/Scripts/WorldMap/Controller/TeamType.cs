/// <summary>
/// Distinguishes a player-controlled team from an AI-controlled team.
/// </summary>
public enum TeamType
{
	Player,
	AI
}
