/*
 * Keeps one galaxy's map progress in a save dictionary and has its owner persist it after each
 * change. Zone and node saves live in a WorldMapSaveStructure, which calls SaveDataMadeDirty when
 * they change. The focus ids and a first-in, first-out list of pending encounter results sit
 * beside them in the structure's backing dictionary. Every mutator updates the field and the
 * dictionary together, then calls SaveProgress.
 */
using System.Collections.Generic;
using DALRARA.SwitchBlade.SessionManagement.Save;
using UnityEngine;

public class GalaxyProgress : IZonePersistence, INodePersistence, IWorldMapSaveDataChangedDelegate
{
  private IGalaxyProgressSaveInterface saveInterface;
  private WorldMapSaveStructure saveStructure;

  private const string kKeyZoneToFocus = "focus_zone_id";
  private const string kKeyNodeToFocus = "focus_node_id";
  private const string kKeyPendingEncounterResults = "pending_encounter_results";

  /// <summary>
  /// Holds the very list object stored under kKeyPendingEncounterResults, so Add and RemoveAt here
  /// change the saved data directly, with no write-back step.
  /// </summary>
  private IList<IDictionary<string, object>> pendingEncounterResultDicts;
  private string galaxyId;
  private string zoneIdToFocusOn;
  private string nodeIdToFocusOn;

  public GalaxyProgress(IGalaxyProgressSaveInterface saveInterface, string galaxyId, IDictionary<string, object> galaxySaveDict)
  {
    this.saveInterface = saveInterface;
    this.galaxyId = galaxyId;

    if (galaxySaveDict != null)
    {
      saveStructure = new WorldMapSaveStructure(this, galaxySaveDict);
    }
    else
    {
      saveStructure = new WorldMapSaveStructure(this);
    }

    ConstructInternalsFromBackingDict();
  }

  public string GalaxyId
  {
    get
    {
      return galaxyId;
    }
  }

  public string ZoneIdToFocusOn
  {
    get
    {
      return zoneIdToFocusOn;
    }
  }

  public string NodeIdToFocusOn
  {
    get
    {
      return nodeIdToFocusOn;
    }
  }

  private IDictionary<string, object> backingDict
  {
    get
    {
      return saveStructure.BackingDictionary;
    }
  }

  public void SetNodeToFocusOn(string zoneId, string nodeId)
  {
    zoneIdToFocusOn = zoneId;
    backingDict[kKeyZoneToFocus] = zoneId;

    nodeIdToFocusOn = nodeId;
    backingDict[kKeyNodeToFocus] = nodeId;

    SaveProgress();
  }

  public void PushEncounterResult(WorldMapEncounterResult encounterResult)
  {
    pendingEncounterResultDicts.Add(encounterResult.BackingDictionary);
    SaveProgress();
  }

  public WorldMapEncounterResult PopEncounterResult()
  {
    if (pendingEncounterResultDicts.Count > 0)
    {
      // Always takes the oldest entry and removes it before checking it, so an entry lacking a
      // zone or node id is dropped and null is returned, even when later entries remain.
      WorldMapEncounterResult encounterResult = new WorldMapEncounterResult(pendingEncounterResultDicts[0]);
      pendingEncounterResultDicts.RemoveAt(0);

      if (encounterResult.ZoneId == null || encounterResult.NodeId == null)
      {
        return null;
      }
      return encounterResult;
    }
    return null;
  }

  public void ClearAllProgress()
  {
    // The structure is cleared first, then every key in the shared dictionary, including the focus
    // ids and the pending list.
    saveStructure.ClearAllProgress();
    backingDict.Clear();
    pendingEncounterResultDicts = new List<IDictionary<string, object>>();
    // Re-adds an empty pending list so the field and the saved key stay the same object, as
    // ConstructInternalsFromBackingDict sets them up.
    backingDict[kKeyPendingEncounterResults] = pendingEncounterResultDicts;

    zoneIdToFocusOn = null;
    nodeIdToFocusOn = null;

    SaveProgress();
  }

  public WorldMapZoneSave GetExistingZoneSave(string zoneId)
  {
    return saveStructure.GetExistingZoneSave(zoneId);
  }

  public WorldMapZoneSave CreateZoneSave(string zoneId)
  {
    return saveStructure.CreateZoneSave(zoneId);
  }

  public WorldMapNodeSave GetExistingNodeSave(string zoneId, string nodeId)
  {
    return saveStructure.GetExistingNodeSave(zoneId, nodeId);
  }

  public WorldMapNodeSave CreateNodeSave(string zoneId, string nodeId)
  {
    return saveStructure.CreateNodeSave(zoneId, nodeId);
  }

  private bool ConstructInternalsFromBackingDict()
  {
    if (backingDict != null)
    {
      object obj;

      if (backingDict.TryGetValue(kKeyPendingEncounterResults, out obj))
      {
        // A stored value of another list type fails this cast and leaves the field null, so the
        // block below replaces the saved value with an empty list.
        pendingEncounterResultDicts = obj as IList<IDictionary<string, object>>;
      }

      if (pendingEncounterResultDicts == null)
      {
        pendingEncounterResultDicts = new List<IDictionary<string, object>>();
        backingDict[kKeyPendingEncounterResults] = pendingEncounterResultDicts;
      }

      if (backingDict.TryGetValue(kKeyZoneToFocus, out obj))
      {
        zoneIdToFocusOn = obj as string;
        // The node id is read only when a zone id string is present; otherwise both stay null.
        if (zoneIdToFocusOn != null && backingDict.TryGetValue(kKeyNodeToFocus, out obj))
        {
          nodeIdToFocusOn = obj as string;
        }
      }

      return true;
    }

    return false;
  }

  public void SaveProgress()
  {
    saveInterface.SaveChangesToGalaxy(galaxyId);
  }

  public void SaveDataMadeDirty()
  {
    SaveProgress();
  }
}
