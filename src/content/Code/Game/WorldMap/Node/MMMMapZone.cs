/*
 * Groups a zone's nodes with its base zone and zone data, and records the average position of the
 * nodes at construction.
 */
using System.Collections.Generic;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Debugging;
using UnityEngine;

public class MMMMapZone
{
  private List<MMMMapNode> nodes = new List<MMMMapNode>();

  public MMMMapZone(WorldMapZone baseZone, WorldMapZoneScriptable zoneData, List<MMMMapNode> nodes)
  {
    this.BaseZone = baseZone;
    this.ZoneData = zoneData;
    // Nodes are copied into the zone's own list, which the Nodes property hands out as is, so
    // callers can change it.
    this.nodes.AddRange(nodes);

    CalculateCentroid();
  }

  public WorldMapZone BaseZone
  {
    get;
    private set;
  }

  public WorldMapZoneScriptable ZoneData
  {
    get;
    private set;
  }

  public Vector3 Centroid
  {
    get;
    private set;
  }

  public IList<MMMMapNode> Nodes
  {
    get
    {
      return nodes;
    }
  }

  public string Id { get { return ZoneData.Id; } }
  public WorldMapZoneState State { get { return BaseZone.State; } }

  public MMMMapNode GetNode(string nodeId)
  {
    foreach (MMMMapNode node in Nodes)
    {
      if (node.Id == nodeId)
      {
        return node;
      }
    }
    return null;
  }

  private void CalculateCentroid()
  {
    Vector3 pos = Vector3.zero;

    if (Nodes.Count > 0)
    {
      // Centroid is computed only here, so later node moves are not reflected; with no nodes it
      // stays Vector3.zero. Nodes at (0,0,0) and (2,0,0) give (1,0,0).
      foreach (MMMMapNode node in Nodes)
      {
        pos += node.transform.position;
      }
      Centroid = pos / Nodes.Count;
    }
  }
}
