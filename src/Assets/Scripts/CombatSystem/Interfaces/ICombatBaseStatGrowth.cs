/// <summary>
/// Computes an integer stat value from a base stat asset and a level.
/// </summary>
public interface ICombatBaseStatGrowth
{
    int StatValueAtLevel(CombatBaseStatScriptable combatBaseStat, int level);
}
