/// <summary>
/// Holds the galaxy chosen to load next. Reading PendingGalaxy when none was set logs a warning,
/// stores the database's main story galaxy and returns it, so HasPendingGalaxy is true afterwards.
/// </summary>
public class PendingGalaxyManager
{
    private WorldMapGalaxyScriptable pendingGalaxy;
    private MMMGalaxyMapDatabase galaxyDB;

    public PendingGalaxyManager(MMMGalaxyMapDatabase galaxyDB)
    {
        this.galaxyDB = galaxyDB;
    }

    public bool HasPendingGalaxy
    {
        get
        {
            return pendingGalaxy != null;
        }
    }

    public WorldMapGalaxyScriptable PendingGalaxy
    {
        get
        {
            if (pendingGalaxy == null)
            {
                Snitch.LogWarning("No pending galaxy! Loading main story galaxy by default!");
                pendingGalaxy = galaxyDB.MainStoryGalaxy;
            }

            return pendingGalaxy;
        }
        set
        {
            pendingGalaxy = value;
        }
    }
}
