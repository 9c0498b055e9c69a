/*
 * Owns the whole world-map save as one dictionary whose "zones" entry maps zone ids to per-zone
 * dictionaries. It mirrors that entry with WorldMapZoneSave objects, which LoadProgress rebuilds
 * in both constructors, and answers zone and node lookups through them. The create methods add to
 * both the object map and the dictionary, so new saves reach the backing data. Node lookups go
 * through the containing zone.
 */
using DALRARA.SwitchBlade.SaveLoad;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This class represents all world map save structure
/// </summary>
public class WorldMapSaveStructure : IZonePersistence, INodePersistence, IDictionaryBacked
{
    #region public methods + properties
    public IDictionary<string, object> BackingDictionary { get { return saveDict; } }

    public WorldMapSaveStructure(IWorldMapSaveDataChangedDelegate dataChangedDelegate)
    {
        this.dataChangedDelegate = dataChangedDelegate;
        this.saveDict = new Dictionary<string, object>();
        LoadProgress(); // initializes default world map
    }

    public WorldMapSaveStructure(IWorldMapSaveDataChangedDelegate dataChangedDelegate, IDictionary<string, object> existingSaveDict)
    {
        this.dataChangedDelegate = dataChangedDelegate;
        this.saveDict = existingSaveDict;
        LoadProgress();
    }

    /// <summary>
    /// Replaces the "zones" entry with an empty dictionary instead of clearing the old one, so any
    /// earlier zone dictionary is detached from the save but left unchanged.
    /// </summary>
    public void ClearAllProgress()
    {
        zoneSaves.Clear();
        zoneSaveDicts = new Dictionary<string, IDictionary<string, object>>();
        saveDict[kKeyZoneDict] = zoneSaveDicts;
    }

    public WorldMapZoneSave GetExistingZoneSave(string zoneId)
    {
        WorldMapZoneSave zoneSave = null;
        zoneSaves.TryGetValue(zoneId, out zoneSave);
        return zoneSave;
    }

    /// <summary>
    /// Returns the existing save when one is present, so repeated calls for the same id share one
    /// object.
    /// </summary>
    public WorldMapZoneSave CreateZoneSave(string zoneId)
    {
        WorldMapZoneSave zoneSave = GetExistingZoneSave(zoneId);
        if (zoneSave == null) {
            zoneSave = new WorldMapZoneSave(dataChangedDelegate);
            zoneSaves[zoneId] = zoneSave;
            zoneSaveDicts[zoneId] = zoneSave.BackingDictionary;
        }

        return zoneSave;
    }

    /// <summary>
    /// Returns null when either the zone or the node has no save yet, and creates nothing.
    /// </summary>
    public WorldMapNodeSave GetExistingNodeSave(string zoneId, string nodeId)
    {
        WorldMapZoneSave containingZoneSave = GetExistingZoneSave(zoneId);
        if (containingZoneSave != null) {
            return containingZoneSave.GetExistingNodeSave(nodeId);
        } else {
            return null;
        }
    }

    /// <summary>
    /// Creates the zone save first if needed, so every node save has a containing zone.
    /// </summary>
    public WorldMapNodeSave CreateNodeSave(string zoneId, string nodeId)
    {
        WorldMapZoneSave zoneSave = CreateZoneSave(zoneId);
        return zoneSave.CreateNodeSave(nodeId);
    }
    #endregion

    #region zones / nodes structure and dictionary
    private const string kKeyZoneDict = "zones";
    #endregion


    private IDictionary<string, object> saveDict;
    private IDictionary<string, IDictionary<string, object>> zoneSaveDicts;
    private IWorldMapSaveDataChangedDelegate dataChangedDelegate;
    private Dictionary<string, WorldMapZoneSave> zoneSaves = new Dictionary<string, WorldMapZoneSave>();

    private bool LoadProgress()
    {
        zoneSaveDicts = null;
        zoneSaves.Clear();

        object readSaveDicts;
        if (saveDict.TryGetValue(kKeyZoneDict, out readSaveDicts))
        {
            // An entry of any other type leaves this null, and the code below replaces it with an
            // empty dictionary, so those loaded zones are not read.
            zoneSaveDicts = readSaveDicts as IDictionary<string, IDictionary<string, object>>;
        }

        if(zoneSaveDicts == null)
        {
            zoneSaveDicts = new Dictionary<string, IDictionary<string, object>>();
            saveDict[kKeyZoneDict] = zoneSaveDicts;
        }

        foreach (var zoneKV in zoneSaveDicts)
        {
            var newZoneSave = new WorldMapZoneSave(dataChangedDelegate, zoneKV.Value);
            if (newZoneSave != null)
            {
                zoneSaves[zoneKV.Key] = newZoneSave;
            }
        }

        return true;
    }
}
