/// <summary>
/// Exposes a single floating-point growth amount for a combat stat.
/// </summary>
public interface ICombatStatGrowth
{
    float GrowthAmount { get; }
}
