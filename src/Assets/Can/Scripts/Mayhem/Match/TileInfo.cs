/*
 * Implements IWeaponProgress with no backing data: Level, StarTier and XP each return null.
 */
using DALRARA.SwitchBlade.Util;

public class TileInfo : IWeaponProgress
{
    public TileInfo()
    {
    }

    public IObservableValue<int> Level
    {
        get
        {
            return null;
        }
    }

    public IObservableValue<int> StarTier
    {
        get
        {
            return null;
        }
    }

    public IObservableValue<int> XP
    {
        get
        {
            return null;
        }
    }
}
