/*
 * Turns world-map gestures into scroll-controller calls and selection changes. A drag is bracketed
 * by StartDragWorld and FinishDragWorld. While a node is selected, any horizontal drag movement
 * resolves the selection promise with the empty-space reason, so dragging dismisses a selection
 * just as a tap on empty space does.
 */
using DALRARA.SwitchBlade;
using UnityEngine;

public class WorldMapTouchHandler : SwitchBladeInitializableBehaviour
{
    [SwitchBladeInject]
    private IWorldMapStructureProvider worldMap;

    [SwitchBladeInject]
    private ISelectedNodeProvider nodeSelector;

    [SwitchBladeInject]
    private MMMWorldMapScrollingController scrollController;

    [SwitchBladeInject]
    private ProgressionMapArea nodeLayoutContainer;

    private const float kMinNodeSpacing = 6f;
    private const float kMaxNodeSpacing = 10f;
    
    protected override void Initialized()
    {
    }

    // Map Dragging Handler

    public void StartDragWorld()
    {
        // Cut any velocity we might have
        // Remember where we started

        scrollController.StartDrag();
    }

    public void DragWorld(Vector3 delta)
    {
        // Only the x component scrolls the map; y and z are ignored.
        scrollController.TouchDrag(delta.x);

        if (null != nodeSelector.SelectedNode && delta.x != 0f)
        {
            nodeSelector.SelectedNodePromise.Resolve(NodeDeselectionReason.TappedOnEmptySpace);
        }
    }
    public void FinishDragWorld()
    {
        scrollController.EndDrag();
    }

    // Map Tapping Handler

    public void TappedOnEmptySpace(Vector2 screenPos, Vector3 scrollPlanePos)
    {
        // Resolving only when a promise exists makes a tap with nothing selected do nothing.
        if (nodeSelector.SelectedNodePromise != null)
        {
            nodeSelector.SelectedNodePromise.Resolve(NodeDeselectionReason.TappedOnEmptySpace);
        }
    }

    private void TappedOnNode(MMMNodeView node)
    {
    }
}
