using DALRARA.SwitchBlade.Util.Lenses;

public class CombatAbilityPowerMessenger
{
    public delegate void TileColorReceivePower(DamageType tileColor, int power);

    public event TileColorReceivePower OnTileColorReceivePower;

    private LensManager<Lens> disablePowerLenses = new LensManager<Lens>();

    public bool PowerDisabled
    {
        get { return disablePowerLenses.Lenses.Count > 0; }
    }

    public Lens RequestDisablePowerLens()
    {
        return disablePowerLenses.CreateLens();
    }

    public void PowerUp(DamageType tileColor, int power)
    {
        if (!PowerDisabled && OnTileColorReceivePower != null)
        {
            OnTileColorReceivePower(tileColor, power);
        }
    }
}
