/*
 * Holds a serialized zone scriptable for placeholder nodes, which find this component through
 * their ParentZone lookup.
 */
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util;
using UnityEngine;


public class MMMPlaceholderMapZone : MonoBehaviour
{
  [SerializeField]
  [DALRARA.SwitchBlade.Util.ScriptableObject("Assets/ScriptableObject/WorldMap/Zones")]
  private WorldMapZoneScriptable zoneData;

  public WorldMapZoneScriptable ZoneData
  {
    get
    {
      return zoneData;
    }
  }
}
