/// <summary>
/// Saves pending changes for the galaxy with the given ID.
/// </summary>
public interface IGalaxyProgressSaveInterface
{
    void SaveChangesToGalaxy(string galaxyId);
} 
