/*
 * Mutable holder for a node's offset curve, node index, local index and the count of nodes in its
 * zone; MMMMapNode reads the first three through its properties.
 */
using UnityEngine;

public class MMMMapNodeViewInfo
{
  public AnimationCurve OffsetCurve;
  public int NodeIndex;
  public int NodeLocalIndex;
  public int NumNodesInZone;

  public MMMMapNodeViewInfo(AnimationCurve OffsetCurve, int NodeIndex, int NodeLocalIndex, int NumNodesInZone)
  {
    this.OffsetCurve = OffsetCurve;
    this.NodeIndex = NodeIndex;
    this.NodeLocalIndex = NodeLocalIndex;
    this.NumNodesInZone = NumNodesInZone;
  }
}
