/*
 * Loads every galaxy's progress from the save manager's root dictionary and hands out one
 * GalaxyProgress per galaxy id, creating and registering new entries on demand. Each progress
 * object saves through this class, which rewrites the whole root dictionary.
 */
using System.Collections.Generic;
using DALRARA.SwitchBlade.SessionManagement.Save;
using DALRARA.SwitchBlade.WardrobeElements.Save;

public class GalaxyProgressManager : IGalaxyProgressSaveInterface
{
  private MMMSaveManager saveManager;
  private Dictionary<string, GalaxyProgress> progressDict;
  private IDictionary<string, object> rootSaveDict;

  public GalaxyProgressManager(MMMSaveManager saveManager)
  {
    this.saveManager = saveManager;
    progressDict = new Dictionary<string, GalaxyProgress>();

    rootSaveDict = saveManager.ReadGalaxyProgressionDict();
    foreach (KeyValuePair<string, object> entry in rootSaveDict)
    {
      // This local shadows the field of the same name, hence this.progressDict below; entries
      // whose value is not a dictionary are skipped but stay in rootSaveDict.
      IDictionary<string, object> progressDict = entry.Value as IDictionary<string, object>;
      if (progressDict != null) {
        GalaxyProgress progress = new GalaxyProgress(this, entry.Key, progressDict);
        this.progressDict[entry.Key] = progress;
      }
    }
  }

  void IGalaxyProgressSaveInterface.SaveChangesToGalaxy(string galaxyId)
  {
    // Writes the entire root dictionary, so a save from one galaxy also persists every other
    // galaxy's current data.
    saveManager.WriteGalaxyProgressionDict(rootSaveDict);
  }

  public GalaxyProgress GetExistingGalaxyProgress(string galaxyId)
  {
    if (progressDict.ContainsKey(galaxyId))
    {
      return progressDict[galaxyId];
    }
    return null;
  }

  public GalaxyProgress GetOrCreateGalaxyProgress(string galaxyId)
  {
    if (progressDict.ContainsKey(galaxyId))
    {
      return progressDict[galaxyId];
    }

    Snitch.Log("No existing save data found for galaxy map: " + galaxyId + ". Creating new...");

    Dictionary<string, object> mapDict = new Dictionary<string, object>();
    GalaxyProgress newProgress = new GalaxyProgress(this, galaxyId, mapDict);

    rootSaveDict[galaxyId] = mapDict;
    progressDict[galaxyId] = newProgress;

    return newProgress;
  }
}
