/*
 * Moves the world map's node camera horizontally within a zone and switches between zones.
 * StartDrag, TouchDrag and EndDrag feed touch input, AutoScrollTo sets a target, and Update turns
 * these into a new currentOffsetX each frame. SetScrollPosition applies that offset to the zone
 * arrows, the planet orbit and the node camera. AdvanceToZone runs the background transition and
 * lays out the new zone's nodes while they are hidden. Update does nothing until that transition
 * promise settles.
 */
using System;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util;
using DALRARA.SwitchBlade.Util.Promise;
using UnityEngine;

/// <summary>
/// Scrolls the world map within a zone and moves between zones
/// </summary>
public class MMMWorldMapScrollingController : SwitchBladeInitializableBehaviour
{
    [SwitchBladeInject]
    MMMWorldMapPlanetController backgroundController;

    [SwitchBladeInject]
    IWorldMapCameraHandleProvider cameraProvider;

    [SwitchBladeInject]
    IWorldMapStructureProvider worldMap;

    [SwitchBladeInject]
    ProgressionMapArea nodeLayoutContainer;

    [SwitchBladeInject]
    NodeSelectedSignal signalNodeSelected;

    [SwitchBladeInject]
    ZoneTransitionInFinishedSignal signalZoneTransitionFinished;

    [SwitchBladeInject]
    ProgressionMapPanel uiPanel;

    [SwitchBladeInject]
    MMMWorldMapActionQueue actionQueue;

    [SwitchBladeInject]
    IWorldMapNodeActionPriorityProvider priorityProvider;

    #region Initialization
    protected override void Initialized()
    {
        if (isActiveAndEnabled)
        {
            InitializedThenEnabled();
        }
    }

    protected override void InitializedThenEnabled()
    {
        signalNodeSelected += OnNodeSelected;
        // Forwards each finished zone transition to the scene-wide signal, so listeners can use
        // either the event or the signal.
        OnTransitionIntoZoneFinished += signalZoneTransitionFinished.Fire;
    }

    void OnDisable()
    {
        signalNodeSelected -= OnNodeSelected;
        OnTransitionIntoZoneFinished -= signalZoneTransitionFinished.Fire;
    }

    #endregion

    #region Zone Transition
    public event WillTransitionToZoneDelegate OnWillTransitionToZone;
    public event TransitionIntoZoneFinishedDelegate OnTransitionIntoZoneFinished;

    /// <summary>
    /// Advance to a separate zone on the map
    /// </summary>
    /// <param name="zoneToTransitionTo">The zone you want to transition to</param>
    /// <param name="fromBeginning">to/fromBeginning express strong/weak association with the beginning and end of a zone, used for the camera and background, and for positioning the new zone</param>
    public IPromise AdvanceToZone(MMMMapZone zoneToTransitionTo, bool fromBeginning = true, MMMMapNode nodeToCenterOn = null)
    {
        // backgroundTransitionPromise is non-null only while a transition runs. A second call
        // during that time is rejected, not queued.
        if (backgroundTransitionPromise != null)
        {
            Snitch.LogError("Tried to advance to next zone, already transitioning");
            return new Deferred().Reject(new Exception("Already transitioning"));
        }

        if (zoneToTransitionTo == null)
        {
            Snitch.LogError("Tried to advance to a null zone!");
            return new Deferred().Reject(new Exception("Can't transition to null zone"));
        }

        isScrolling.UpdateValue(false);

        ResetDragVars();

        if (currentZone != zoneToTransitionTo)
        {
            uiPanel.ZoneIndicators.SetNextZoneIndicatorHidden();
            uiPanel.ZoneIndicators.SetPreviousZoneIndicatorHidden();

            //remove nodes from features area associated with current zone if there is one
            HideNodes(currentZone);

            // currentZone changes before the background starts, so OnWillTransitionToZone
            // listeners and the completion callbacks already see the new zone.
            currentZone = zoneToTransitionTo;

            if (OnWillTransitionToZone != null)
            {
                OnWillTransitionToZone(zoneToTransitionTo);
            }

            //start planetary zone transition
            backgroundTransitionPromise = backgroundController.EnterZone(zoneToTransitionTo, (fromBeginning == true) ? 0.0f : 1.0f, fromBeginning);

            //set up nodes for new zone
            SetupNodes(zoneToTransitionTo);

            // Once the background arrives, the nodes are shown and the offset is placed. With a
            // target node it auto-scrolls there; otherwise it lands on the first node center when
            // entering from the beginning, or the last one when not. The camera is moved directly,
            // so entering a zone does not animate.
            backgroundTransitionPromise.Done(() =>
            {
                backgroundTransitionPromise = null;

                //planetary background transition complete, show nodes
                ShowNodes();

                //if we have a node to center on, animate to that node, else go to first in zone
                if (nodeToCenterOn != null)
                {
                    AutoScrollTo(nodeToCenterOn);
                }
                else if (fromBeginning == true)
                {
                    currentOffsetX = DragAreaMinX;
                }
                else
                {
                    currentOffsetX = DragAreaMaxX;
                }

                //this allows no-animation movement (which pertains to entering a new area)
                cameraProvider.NodeCameraHandle.MoveTo(
                    new Vector3(
                        currentOffsetX,
                        cameraProvider.NodeCameraHandle.transform.position.y,
                        cameraProvider.NodeCameraHandle.transform.position.z));

                // When auto-scrolling, the finish event waits until that scroll ends, whether it
                // completes or is replaced by a newer one.
                if (promiseAutoScrolling == null)
                {
                    if (OnTransitionIntoZoneFinished != null)
                    {
                        OnTransitionIntoZoneFinished(currentZone);
                    }
                }
                else
                {
                    promiseAutoScrolling.Always(() =>
                    {
                        if (OnTransitionIntoZoneFinished != null)
                        {
                            OnTransitionIntoZoneFinished(currentZone);
                        }
                    });
                }
            });

            // On failure the lock is released and the finish event still fires. The nodes stay
            // hidden, because ShowNodes runs only on success.
            backgroundTransitionPromise.Fail(e =>
            {
                backgroundTransitionPromise = null;

                if (OnTransitionIntoZoneFinished != null)
                {
                    OnTransitionIntoZoneFinished(currentZone);
                }
            });

            return backgroundTransitionPromise;
        }
        else
        {
            return new Deferred().Resolve();
        }
    }

    /// <summary>
    /// Takes the neighbour of currentZone in worldMap.Zones, or Zones[0] when no zone is set yet.
    /// The loop stops one short of the end because it compares i with i+1. With zones A, B, C,
    /// going forward from C finds no match and wraps to A, and going back from A wraps to C.
    /// forward becomes fromBeginning, so going forward enters at the zone's start and going back
    /// enters at its end. Zones must contain at least one entry.
    /// </summary>
    IPromise AdvanceToNextZone(bool forward)
    {
        MMMMapZone nextZone = null;
        if (currentZone == null)
        {
            //if there are no zones set, start at the first one in the world.
            nextZone = worldMap.Zones[0];
        }
        else
        {
            //find current zone index, then get the next one!
            for (int i = 0; i < worldMap.Zones.Count - 1; i++)
            {
                if (forward)
                {
                    if (worldMap.Zones[i] == currentZone)
                    {
                        nextZone = worldMap.Zones[i + 1];
                        break;
                    }
                }
                else
                {
                    if (worldMap.Zones[i + 1] == currentZone)
                    {
                        nextZone = worldMap.Zones[i];
                        break;
                    }
                }
            }
        }

        if (nextZone == null)
        {
            //we went too far in one direction.
            if (forward)
            {
                //move to beginning, if we have one
                nextZone = worldMap.Zones[0];
            }
            else
            {
                //move to end, if we have one
                nextZone = worldMap.Zones[worldMap.Zones.Count - 1];
            }
        }

        return AdvanceToZone(nextZone, forward);
    }
    #endregion

    #region Auto scrolling
    public IPromise AutoScrollTo(MMMMapNode node)
    {
        float worldX = nodeLayoutContainer.GetNodeWorldX(node);

        return AutoScrollTo(worldX);
    }

    public IPromise AutoScrollTo(float safeX)
    {
        // A new request replaces a running one. The old promise is resolved, not rejected, so its
        // Always callback clears the flag and the field before the new promise is assigned.
        if (promiseAutoScrolling != null)
        {
            promiseAutoScrolling.Resolve();
        }

        promiseAutoScrolling = new Deferred();

        isScrolling.UpdateValue(true);

        promiseAutoScrolling.Always(() =>
        {
            isScrolling.UpdateValue(false);
            promiseAutoScrolling = null;
        });

        // Ends any drag so touch input cannot compete with the auto-scroll; StartDrag is ignored
        // while this promise is set.
        EndDrag();
        ResetDragVars();

        // Update eases toward this target and resolves the promise once the offset is within 0.01
        // of it.
        autoScrollTargetOffsetX = Mathf.Clamp(safeX, DragAreaMinX, DragAreaMaxX);

        return promiseAutoScrolling;
    }
    #endregion

    #region Touch Controls: Dragging
    public void StartDrag()
    {
        if (promiseAutoScrolling == null)
        {
            ResetDragVars();
            isDragging = true;

            isScrolling.UpdateValue(true);
        }
    }

    /// <summary>
    /// Stores this frame's finger delta for Update to add to the offset. The stored fling velocity
    /// becomes this frame's velocity only if that is larger in magnitude. For example, a 0.2 delta
    /// over a 1/60 s frame is 12 per second, which replaces a stored 8 but not a stored -15.
    /// </summary>
    public void TouchDrag(float deltaX)
    {
        if (isDragging == true)
        {
            newDeltaX = deltaX;
            float velocityAtCurrentFrame = newDeltaX / Time.unscaledDeltaTime;

            if (Mathf.Abs(velocityAtCurrentFrame) > Mathf.Abs(dragAccumSlideVel))
            {
                dragAccumSlideVel = velocityAtCurrentFrame;
            }
        }
    }

    public void EndDrag()
    {
        isDragging = false;
    }
    #endregion

    #region Miscellaneous
    const float kDragSmoothDampTimeScale = 0.3f;
    const float kDragSmoothDampMinTime = 0.15f;

    float newDeltaX;
    bool isDragging;

    //at what rate will our scroll velocity slow down? lower value = tighter. greater than 1 feels like a bungee cord
    const float kDragSlideFriction = 0.1f;
    const float kDragAccumSlideVelSmoothTime = 0.1f;

    /// <summary>
    /// The camera's world x. It normally stays between DragAreaMinX and DragAreaMaxX and leaves
    /// that range only while being dragged or flung past an edge.
    /// </summary>
    float currentOffsetX;
    float dragAccumSlideVel = 0.0f;
    float dragAccumSlideVelSmoothVel = 0.0f;
    float slideToDragAreaExtentsSmoothVel = 0.0f;

    IPromise backgroundTransitionPromise;

    Deferred promiseAutoScrolling;
    float autoScrollTargetOffsetX;

    MMMMapZone currentZone;

    /// <summary>
    /// The world rect from the first to the last node center of the current zone, measured in
    /// SetupNodes. Every drag limit and transition threshold comes from it.
    /// </summary>
    Rect currentFirstToLastNodeCentersWorldRect;

    void HideNodes(MMMMapZone zone)
    {
        if (zone != null)
        {
            foreach (var node in currentZone.Nodes)
            {
                node.Hide();
            }
        }
    }

    /// <summary>
    /// The container is switched on just long enough to display the nodes and force a layout. That
    /// way the node positions and the drag bounds are valid before the background transition ends.
    /// </summary>
    void SetupNodes(MMMMapZone zoneToTransitionTo)
    {
        nodeLayoutContainer.gameObject.SetActive(true);
        foreach (var node in zoneToTransitionTo.Nodes)
        {
            node.Display();
        }

        //force so that we can retrieve world coordinates lickity split
        nodeLayoutContainer.ForceLayout();

        //now calc node boundaries for this zone
        currentFirstToLastNodeCentersWorldRect = nodeLayoutContainer.GetWorldRectFirstToLastNodeCenters();

        //re-hide until the background transition has finished
        nodeLayoutContainer.gameObject.SetActive(false);
    }

    void ShowNodes()
    {
        nodeLayoutContainer.gameObject.SetActive(true);
    }

    void ResetDragVars()
    {
        isDragging = false;
        newDeltaX = 0.0f;

        dragAccumSlideVel = 0.0f;
        dragAccumSlideVelSmoothVel = 0.0f;
        slideToDragAreaExtentsSmoothVel = 0.0f;
    }

    /// <summary>
    /// Skips scrolling during a zone transition or before any zone is shown, when the bounds are
    /// stale or unset. Otherwise one mode runs per frame, in this order of priority: auto-scroll,
    /// finger drag, then release momentum with spring-back at the edges.
    /// </summary>
    void Update()
    {
        if (backgroundTransitionPromise != null || currentZone == null)
        {
            return;
        }

        if (promiseAutoScrolling != null)
        {
            if (Mathf.Abs(autoScrollTargetOffsetX - currentOffsetX) < 0.01f)
            {
                SetScrollPosition(autoScrollTargetOffsetX);
                promiseAutoScrolling.Resolve();
            }
            else
            {
                // The smooth time is 5% of the remaining distance, but at least 0.2 s, and the top
                // speed is 20. A distance of 10 gives 0.5 s, and a distance of 2 gives 0.2 s.
                // dragAccumSlideVelSmoothVel is reused as the damping state.
                float scrolledX = Mathf.SmoothDamp(currentOffsetX, autoScrollTargetOffsetX, ref dragAccumSlideVelSmoothVel, Mathf.Max(Mathf.Abs(autoScrollTargetOffsetX - currentOffsetX) * 0.05f, 0.2f), 20);
                SetScrollPosition(scrolledX);
            }
        }
        else if (isDragging == true)
        {
            // Velocity may exceed the max Vel by a bit, resort to this "SmoothDamp" method to reine-in extrema
            //step closer to 0 every frame
            dragAccumSlideVel = Mathf.SmoothDamp(dragAccumSlideVel, 0.0f, ref dragAccumSlideVelSmoothVel, kDragAccumSlideVelSmoothTime);

            //dragging
            float nextOffsetX = currentOffsetX + newDeltaX + 0.0f;

            if (nextOffsetX <= DragAreaMaxX && nextOffsetX >= DragAreaMinX)
            {
                SetScrollPosition(nextOffsetX);
            }
            else
            {
                float resistancePower = 0.5f;

                //limit offset to scroll area, but add in "resistance" (exp. decay) if user drags past limits
                float nextOffsetXWithResistance = nextOffsetX;
                // Past an edge, only half of the movement beyond the edge is applied, and the
                // result is not clamped. With DragAreaMinX 0, a delta of -2 from 0.5 aims at -1.5:
                // overDrag is 1.5 and nothing was already past the edge, so the offset becomes 0.5
                // - 0.75 = -0.25. From -1, a delta of -1 gives overDrag 2 minus the 1 already
                // past, so it becomes -1.5.
                if (nextOffsetX < DragAreaMinX)
                {
                    float overDrag = DragAreaMinX - nextOffsetX;
                    float underDraggedOverDrag = Mathf.Max(DragAreaMinX - currentOffsetX, 0);
                    float resistedOverDrag = (overDrag - underDraggedOverDrag) * resistancePower;
                    nextOffsetXWithResistance = currentOffsetX - resistedOverDrag;
                }
                else
                {
                    float overDrag = nextOffsetX - DragAreaMaxX;
                    float underDraggedOverDrag = Mathf.Max(currentOffsetX - DragAreaMaxX, 0);
                    float resistedOverDrag = (overDrag - underDraggedOverDrag) * resistancePower;
                    nextOffsetXWithResistance = currentOffsetX + resistedOverDrag;
                }

                SetScrollPosition(nextOffsetXWithResistance, false);

                //are we dragging past zone transition points?
                if (currentOffsetX < TransitionMinX)
                {
                    // The zone change is queued through the action queue, so it waits its turn
                    // among node actions. The check is repeated every frame while the offset stays
                    // past the threshold and the matching indicator is enabled. The action
                    // finishes once the transition settles, whether it succeeds or fails.
                    if (uiPanel.ZoneIndicators.IsPreviousZoneIndicatorEnabled == true)
                    {
                        SimplePrioritizedAction actionAdvance = new SimplePrioritizedAction(
                            "advance_next_zone",
                            priorityProvider.PopNextNodeActionPriority()
                            );

                        actionAdvance.OnStart += () =>
                        {
                            AdvanceToNextZone(false).Always(actionAdvance.Finish);
                        };

                        actionQueue.Enqueue(actionAdvance);
                    }
                }
                else if (currentOffsetX > TransitionMaxX && uiPanel.ZoneIndicators.IsNextZoneIndicatorEnabled == true)
                {
                    SimplePrioritizedAction actionAdvance = new SimplePrioritizedAction(
                        "advance_prev_zone",
                        priorityProvider.PopNextNodeActionPriority()
                        );

                    actionAdvance.OnStart += () =>
                    {
                        AdvanceToNextZone(true).Always(actionAdvance.Finish);
                    };

                    actionQueue.Enqueue(actionAdvance);
                }
            }
        }
        else
        {
            //if not touching and still scrolling, continue momentum but add some friction, until the vel is small then stop
            float nextOffsetX = currentOffsetX;

            // After release, an offset resting outside the drag area eases back to the nearest
            // edge with a 0.05 s smooth time.
            if (nextOffsetX <= DragAreaMaxX && nextOffsetX >= DragAreaMinX)
            {
                //stay here!
            }
            else
            {
                //off screen, we need to callback in and smooth damp scroll position to fit in feature region
                if (nextOffsetX < DragAreaMinX)
                {
                    nextOffsetX = Mathf.SmoothDamp(nextOffsetX, DragAreaMinX, ref slideToDragAreaExtentsSmoothVel, 0.05f);
                }
                else
                {
                    nextOffsetX = Mathf.SmoothDamp(nextOffsetX, DragAreaMaxX, ref slideToDragAreaExtentsSmoothVel, 0.05f);
                }
            }

            if (dragAccumSlideVel != 0.0f)
            {
                // Leftover fling velocity keeps moving the offset, with the same half-strength
                // resistance past the edges. Friction then multiplies it by 0.1 per second, about
                // 0.962 per frame at 60 fps, so 12 drops to 1.2 after one second. At 0.005 or
                // below it is zeroed and isScrolling turns false.
                if (Mathf.Abs(dragAccumSlideVel) > 0.005f)
                {
                    //keep moving
                    nextOffsetX += dragAccumSlideVel * Time.unscaledDeltaTime;

                    {
                        // Apply bungee cord
                        float resistancePower = 0.5f;

                        float nextOffsetXWithResistance = nextOffsetX;
                        if (nextOffsetX < DragAreaMinX)
                        {
                            float overDrag = DragAreaMinX - nextOffsetX;
                            float underDraggedOverDrag = Mathf.Max(DragAreaMinX - currentOffsetX, 0);
                            float resistedOverDrag = (overDrag - underDraggedOverDrag) * resistancePower;
                            nextOffsetXWithResistance = currentOffsetX - resistedOverDrag;
                        }
                        else if (nextOffsetX > DragAreaMaxX)
                        {
                            float overDrag = nextOffsetX - DragAreaMaxX;
                            float underDraggedOverDrag = Mathf.Max(currentOffsetX - DragAreaMaxX, 0);
                            float resistedOverDrag = (overDrag - underDraggedOverDrag) * resistancePower;
                            nextOffsetXWithResistance = currentOffsetX + resistedOverDrag;
                        }

                        nextOffsetX = nextOffsetXWithResistance;
                    }

                    //add friction
                    dragAccumSlideVel *= Mathf.Pow(kDragSlideFriction, Time.unscaledDeltaTime);
                }
                else
                {
                    dragAccumSlideVel = 0.0f;

                    //finished moving
                    isScrolling.UpdateValue(false);
                }
            }
            else
            {
                isScrolling.UpdateValue(false);
            }

            SetScrollPosition(nextOffsetX, false);
        }
    }

    /// <summary>
    /// Near an edge, the matching arrow gets a value that grows as the offset moves outward. With
    /// DragAreaMinX 0, it starts at offset 1 (the inset buffer) and reaches 1.0 at -1.5 (the offset
    /// buffer); at 0 it is 1 / 2.5 = 0.4.
    /// </summary>
    void SetScrollPosition(float desiredOffsetX, bool clampToDragArea = true)
    {
        if (clampToDragArea == true)
        {
            currentOffsetX = Mathf.Clamp(desiredOffsetX, DragAreaMinX, DragAreaMaxX);
        }
        else
        {
            currentOffsetX = desiredOffsetX;
        }

        //if dragging in against bounds, show inset indicator arrow, relative ot how close we are
        float insetBuffer = kShowIndicatorInsetBuffer;
        float clampInsetMinX = DragAreaMinX + insetBuffer;
        float clampInbsetMaxX = DragAreaMaxX - insetBuffer;
        if (currentOffsetX < clampInsetMinX)
        {
            float indicatorT = (clampInsetMinX - currentOffsetX) / (clampInsetMinX - (DragAreaMinX - kOffsetBuffer));
            uiPanel.ZoneIndicators.SetPreviousZoneIndicatorVisible(indicatorT);
        }
        else if(currentOffsetX > clampInbsetMaxX)
        {
            float indicatorT = (currentOffsetX - clampInbsetMaxX) / ((DragAreaMaxX + kOffsetBuffer) - clampInbsetMaxX);
            uiPanel.ZoneIndicators.SetNextZoneIndicatorVisible(indicatorT);
        }
        else
        {
            uiPanel.ZoneIndicators.SetNextZoneIndicatorHidden();
            uiPanel.ZoneIndicators.SetPreviousZoneIndicatorHidden();
        }

        //get T
        float t = OffsetToT(currentOffsetX);
        //setscroll position on planet
        backgroundController.OrbitTo(t);

        // The planet uses the clamped 0..1 position while the camera follows the raw offset. Past
        // an edge the camera keeps moving while the planet holds at 0 or 1.
        cameraProvider.NodeCameraHandle.MoveTo(
            new Vector3(
                currentOffsetX,
                cameraProvider.NodeCameraHandle.transform.position.y,
                cameraProvider.NodeCameraHandle.transform.position.z));
    }

    /// <summary>
    /// Jumps straight to the selected node, clamped to the drag area, and passes the selection
    /// promise to the planet's Focus.
    /// </summary>
    void OnNodeSelected(MMMNodeView node, Deferred<NodeDeselectionReason> selectedPromise)
    {
        Snitch.Log("ScrollingController::OnNodeSelected");
        SetScrollPosition(node.transform.position.x);
        backgroundController.Focus(selectedPromise);
    }

    //the T value is the ratio from zone start to end
    float OffsetToT(float offsetX)
    {
        // With a drag area from 2 to 12, offset 7 gives 0.5 and offset 15 clamps to 12, giving 1.
        // When the first and last node centers share an x, it returns 0 instead of dividing by
        // zero.
        float beginWorldX = DragAreaMinX;
        float endWorldX = DragAreaMaxX;

        float clampedX = Mathf.Clamp(offsetX, beginWorldX, endWorldX);

        if (endWorldX == beginWorldX)
        {
            return 0.0f;
        }

        float orbitLen = endWorldX - beginWorldX;

        float t = (clampedX - beginWorldX) / orbitLen;

        return t;
    }

    /// <summary>
    /// How far past first/last node
    /// </summary>
    const float kOffsetBuffer = 1.5f;

    /// <summary>
    /// How far inside the first/last node the zone indicators start to show
    /// </summary>
    const float kShowIndicatorInsetBuffer = 1f;

    /// <summary>
    /// X position of first/last node center
    /// </summary>
    float DragAreaMinX { get { return currentFirstToLastNodeCentersWorldRect.xMin; } }
    float DragAreaMaxX { get { return currentFirstToLastNodeCentersWorldRect.xMax; } }

    /// <summary>
    /// X position at which zone transition is triggered
    /// </summary>
    float TransitionMinX { get { return currentFirstToLastNodeCentersWorldRect.xMin - kOffsetBuffer; } }
    /// <summary>
    /// With a drag area from 0 to 10, a zone change is considered only once the offset goes below
    /// -1.5 or above 11.5.
    /// </summary>
    float TransitionMaxX { get { return currentFirstToLastNodeCentersWorldRect.xMax + kOffsetBuffer; } }

    public IObservableValue<bool> IsScrolling { get { return isScrolling; } }
    ObservableStruct<bool> isScrolling = new ObservableStruct<bool>(false);
    #endregion

    #region Delegate
    public delegate void WillTransitionToZoneDelegate(MMMMapZone zone);
    public delegate void TransitionIntoZoneFinishedDelegate(MMMMapZone zone);
    #endregion
}
