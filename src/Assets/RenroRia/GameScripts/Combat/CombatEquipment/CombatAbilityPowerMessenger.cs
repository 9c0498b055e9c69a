public class CombatAbilityPowerMessenger
{
    public delegate void TileColorReceivePower(DamageType tileColor, int power);

    public event TileColorReceivePower OnTileColorReceivePower;

    public void PowerUp(DamageType tileColor, int power)
    {
        if (OnTileColorReceivePower != null)
        {
            OnTileColorReceivePower(tileColor, power);
        }
    }
}
