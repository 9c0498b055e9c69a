using System;
using System.Collections.Generic;

public static class GalaxyProgressSaveFormat
{
  private const string kKeyZones = "zones";
  private const string kKeyNodes = "hexes";
  private const string kKeyState = "state";
  private const string kKeyPendingEncounterResults = "pending_encounter_results";

  public static IDictionary<string, object> ToSave(IDictionary<string, object> galaxies)
  {
    return (IDictionary<string, object>)Plain(galaxies);
  }

  public static IDictionary<string, object> FromSave(IDictionary<string, object> galaxies)
  {
    var result = new Dictionary<string, object>();
    foreach (KeyValuePair<string, object> galaxy in galaxies)
    {
      var galaxyDict = galaxy.Value as IDictionary<string, object>;
      result[galaxy.Key] = galaxyDict != null ? ReadGalaxy(galaxyDict) : galaxy.Value;
    }
    return result;
  }

  private static object Plain(object value)
  {
    if (value is Enum)
    {
      return Convert.ToInt64(value);
    }
    var dict = value as IDictionary<string, object>;
    if (dict != null)
    {
      var result = new Dictionary<string, object>();
      foreach (KeyValuePair<string, object> entry in dict)
      {
        result[entry.Key] = Plain(entry.Value);
      }
      return result;
    }
    var dictOfDicts = value as IDictionary<string, IDictionary<string, object>>;
    if (dictOfDicts != null)
    {
      var result = new Dictionary<string, object>();
      foreach (KeyValuePair<string, IDictionary<string, object>> entry in dictOfDicts)
      {
        result[entry.Key] = Plain(entry.Value);
      }
      return result;
    }
    var listOfDicts = value as IList<IDictionary<string, object>>;
    if (listOfDicts != null)
    {
      var result = new List<Dictionary<string, object>>();
      foreach (IDictionary<string, object> entry in listOfDicts)
      {
        result.Add((Dictionary<string, object>)Plain(entry));
      }
      return result;
    }
    return value;
  }

  private static IDictionary<string, object> ReadGalaxy(IDictionary<string, object> galaxy)
  {
    var result = new Dictionary<string, object>(galaxy);
    object value;
    if (galaxy.TryGetValue(kKeyZones, out value))
    {
      result[kKeyZones] = ReadChildren(value, true);
    }
    if (galaxy.TryGetValue(kKeyPendingEncounterResults, out value))
    {
      var results = new List<IDictionary<string, object>>();
      var list = value as System.Collections.IEnumerable;
      if (list != null)
      {
        foreach (object entry in list)
        {
          var entryDict = entry as IDictionary<string, object>;
          if (entryDict != null)
          {
            results.Add(new Dictionary<string, object>(entryDict));
          }
        }
      }
      result[kKeyPendingEncounterResults] = results;
    }
    return result;
  }

  private static IDictionary<string, IDictionary<string, object>> ReadChildren(object value, bool zones)
  {
    var result = new Dictionary<string, IDictionary<string, object>>();
    var dict = value as IDictionary<string, object>;
    if (dict == null)
    {
      return result;
    }
    foreach (KeyValuePair<string, object> entry in dict)
    {
      var child = entry.Value as IDictionary<string, object>;
      if (child == null)
      {
        continue;
      }
      var typed = new Dictionary<string, object>(child);
      object state;
      if (typed.TryGetValue(kKeyState, out state) && !(state is Enum))
      {
        int stateValue = Convert.ToInt32(state);
        typed[kKeyState] = zones ? (object)(WorldMapZoneState)stateValue : (WorldMapNodeState)stateValue;
      }
      object nodes;
      if (zones && typed.TryGetValue(kKeyNodes, out nodes))
      {
        typed[kKeyNodes] = ReadChildren(nodes, false);
      }
      result[entry.Key] = typed;
    }
    return result;
  }
}
