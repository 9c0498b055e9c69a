/*
 * Base for map nodes that wrap an injected WorldMapNode. It relays the base node's lock, unlock,
 * visit and completion events as parameterless events, and on completion also logs and fires
 * NodeCompletedSignal with itself. Display and Hide drive a view through ShowView and HideView,
 * which subclasses override, with a Deferred marking the displayed period. Subscriptions made in
 * Initialized are undone in OnDestroy.
 */
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.CameraTools;
using DALRARA.SwitchBlade.Debugging;
using DALRARA.SwitchBlade.SessionManagement;
using DALRARA.SwitchBlade.Util.Promise;
using DALRARA.SwitchBlade.Util.TweenActions;
using DALRARA.SwitchBlade.WorldMap;
using DALRARA.SwitchBlade.WorldMap.Cameras;
using UnityEngine;

public abstract class MMMMapNode : SwitchBladeInitializableBehaviour
{
  public delegate void InternalNodeLockedDelegate();
  public delegate void InternalNodeUnlockedDelegate();
  public delegate void InternalNodeVisitedDelegate();
  public delegate void InternalNodeCompletedDelegate();

  public event InternalNodeLockedDelegate OnNodeLockedInternal;
  public event InternalNodeUnlockedDelegate OnNodeUnlockedInternal;
  public event InternalNodeVisitedDelegate OnNodeVisitedInternal;
  public event InternalNodeCompletedDelegate OnNodeCompletedInternal;

  [SwitchBladeInject]
  private WorldMapNode baseNode;
  [SwitchBladeInject]
  private MMMMapNodeViewInfo nodeInfo;
  [SwitchBladeInject]
  private WorldMapZoneScriptable zoneData;

  [SwitchBladeInject]
  private NodeCompletedSignal signalNodeCompleted;

  private Deferred displayedPromise;

  public WorldMapNode BaseNode
  {
    get
    {
      return baseNode;
    }
  }

  public MMMMapNodeViewInfo ViewInfo
  {
    get
    {
      return nodeInfo;
    }
  }

  public abstract BaseWorldMapNodeScriptable NodeData { get; }
  public int NodeIndex { get { return nodeInfo.NodeIndex; } }
  public int NodeLocalIndex { get { return nodeInfo.NodeLocalIndex; } }
  public AnimationCurve CurveOffset { get { return nodeInfo.OffsetCurve; } }
  /// <summary>
  /// Id comes from the subclass's NodeData, while State and ParentZoneId come from the base node.
  /// </summary>
  public string Id { get { return NodeData.Id; } }
  public string ParentZoneId { get { return baseNode.ParentZoneId; } }
  public WorldMapNodeState State { get { return BaseNode.State; } }

  protected override void Initialized()
  {
    BaseNode.OnBaseNodeLocked += OnBaseNodeLocked;
    BaseNode.OnBaseNodeUnlocked += OnBaseNodeUnlocked;
    BaseNode.OnBaseNodeVisited += OnBaseNodeVisited;
    BaseNode.OnBaseNodeCompleted += OnBaseNodeCompleted;
  }

  void OnDestroy()
  {
    // Removes the same handlers, so the base node keeps no reference to this destroyed component's
    // handlers.
    BaseNode.OnBaseNodeLocked -= OnBaseNodeLocked;
    BaseNode.OnBaseNodeUnlocked -= OnBaseNodeUnlocked;
    BaseNode.OnBaseNodeVisited -= OnBaseNodeVisited;
    BaseNode.OnBaseNodeCompleted -= OnBaseNodeCompleted;
  }

  public void Display()
  {
    // A pending promise means the node is already shown, so a second Display is ignored.
    if (displayedPromise != null && displayedPromise.IsPending())
    {
      return;
    }

    displayedPromise = new Deferred();
    // The cleanup is attached before ShowView runs; when Hide resolves the promise, the cleanup
    // clears the field and calls HideView, so a later Display can start over.
    displayedPromise.Always(() =>
    {
      displayedPromise = null;
      HideView();
    });

    ShowView();
  }

  public void Hide()
  {
    // Hide on a node that is not displayed does nothing.
    if (displayedPromise != null && displayedPromise.IsPending())
    {
      displayedPromise.Resolve();
    }
  }

  protected virtual void ShowView()
  {

  }

  protected virtual void HideView()
  {

  }

  void OnBaseNodeLocked(WorldMapNode node)
  {
    if (OnNodeLockedInternal != null)
    {
      OnNodeLockedInternal();
    }
  }

  void OnBaseNodeUnlocked(WorldMapNode node)
  {
    if (OnNodeUnlockedInternal != null)
    {
      OnNodeUnlockedInternal();
    }
  }

  void OnBaseNodeVisited(WorldMapNode node)
  {
    if (OnNodeVisitedInternal != null)
    {
      OnNodeVisitedInternal();
    }
  }

  void OnBaseNodeCompleted(WorldMapNode node)
  {
    if (OnNodeCompletedInternal != null)
    {
      OnNodeCompletedInternal();
    }

    // Subscribers to the internal event run before the log line and the signal fire.
    Snitch.Log ("Node completed: " + node);
    signalNodeCompleted.Fire (this);
  }
}
