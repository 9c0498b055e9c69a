/// <summary>
/// Holds a participant's total health, set once in the constructor and read through MaxHealth.
/// </summary>
public class CombatParticipant
{
    private int totalHealth;
    private ICharacterBase characterBase;

    public CombatParticipant(int totalHealth)
    {
        this.totalHealth = totalHealth;
    }

    public int MaxHealth
    {
        get
        {
            return totalHealth;
        }
    }
}
