/*
 * Placeholder node whose Id is read from its serialized encounter scriptable, so reading Id with
 * no scriptable assigned throws.
 */
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util;
using UnityEngine;

public class MMMPlaceholderMapNodeEncounter : MMMPlaceholderMapNodeBase
{
  [SerializeField]
  [DALRARA.SwitchBlade.Util.ScriptableObject("Assets/ScriptableObject/WorldMap")]
  private WorldMapNodeEncounterScriptable encounterData;

  public WorldMapNodeEncounterScriptable EncounterData
  {
    get
    {
      return encounterData;
    }
  }

  public override string Id { get { return encounterData.Id; } }

  void OnDrawGizmos()
  {
  }
}
