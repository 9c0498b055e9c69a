/// <summary>
/// Returns an integer defence value for a given DamageType.
/// </summary>
public interface IDefenceSystemInfo
{
    int DefenceForDamageType(DamageType damageType);
}
