using System;
using DALRARA.SwitchBlade.Util;
using UnityEngine;

/// <summary>
/// A collection of zones in the World Map.
/// </summary>
[CreateAssetMenu(menuName = "World Map/Galaxy")]
public class WorldMapGalaxyScriptable : UnityEngine.ScriptableObject
{
    //String used for AssetBundle IDs and rewards/quests
    //eg "MainStory" or "MainStory_EventA"
    [SerializeField]
    private string galaxyId;

    //String used to grab the localised id in the ID_Localised id pair
    [SerializeField]
    private string localizedId;

    [SerializeField]
    [DALRARA.SwitchBlade.Util.ScriptableObject("Assets")]
    private WorldMapZoneScriptable[] zones;

    public string GalaxyId
    {
        get
        {
            // A null or empty id maps to "unidentified", so callers never receive an empty id.
            if (string.IsNullOrEmpty(this.galaxyId))
            {
                return "unidentified";
            }
            return this.galaxyId;
        }
    }

    public string LocalizedId
    {
        get
        {
            return localizedId;
        }
    }

    public WorldMapZoneScriptable[] Zones
    {
        get
        {
            return zones;
        }
    }

    /// <summary>
    /// Matches zone asset names ignoring case and returns the first match, or null when none match.
    /// </summary>
    public WorldMapZoneScriptable GetZoneForId(string zoneId)
    {
        foreach (WorldMapZoneScriptable zone in this.Zones)
        {
            if (string.Compare(zone.Id, zoneId, true) == 0)
            {
                return zone;
            }
        }

        return null;
    }
}
