using UnityEngine;
using DALRARA.SwitchBlade.Modules.Scale;
using DALRARA.SwitchBlade;
using System.Collections.Generic;
using Lean.Touch;
using System;
using UnityEngine.EventSystems;

/// <summary>
/// Tracks fingers that started off the GUI, or on GUI elements that registered their pointer id.
/// Turns them into drag and tap calls on the handler.
/// </summary>
public class WorldMapTouchTranslator : SwitchBladeInitializableBehaviour, IWorldMapDragHandler
{
    // Injection

    [SwitchBladeInject]
    private IWorldMapCameraSourceProvider cameraSourceProvider;

    [SwitchBladeInject]
    private WorldMapTouchHandler Handler;

    [SwitchBladeInject]
    private IWorldMapTouchQuerier Querier;
        
    private bool isDragging = false;

    /// <summary>
    /// Pointer ids that GUI elements opted into world dragging. Pruned once no current finger
    /// matches them.
    /// </summary>
    private List<int> pointerIdsToInclude = new List<int>();
    /// <summary>
    /// Rebuilt each frame and cleared at the end of Update.
    /// </summary>
    private List<LeanFinger> trackedFingers = new List<LeanFinger>();

    // Setup

    protected override void Initialized()
    {
        if (isActiveAndEnabled)
            InitializedThenEnabled();
    }

    protected override void InitializedThenEnabled()
    {
        LeanTouch.OnFingerTap += OnFingerTap;
    }

    private void OnDisable()
    {
        LeanTouch.OnFingerTap -= OnFingerTap;
    }

    // Update

    private void Update()
    {
        UpdateTrackedFingers();

        if (trackedFingers.Count > 0)
        {
            // Determine the point on the 3D node layout plane where we tapped.
            Vector3 scrollPlanePosition = Querier.GetScrollPlanePosition(LeanGesture.GetScreenCenter(trackedFingers));

            // This is a strange requirement, but since we do scroll by touch-dragging, we need to calculate the effective distance
            // between the camera and the scrolling plane to know what size the screen should be. This will be what we eventually
            // divide by the screen-space drag distance to determine how much we should actually scroll to follow the user's drag.
            float scrollPlaneDistance = (cameraSourceProvider.NodeRawCamera.transform.position - scrollPlanePosition).magnitude;

            // Use LeanTouch helper to work out the world space delta for the touch event.
            Vector3 rawTouchDelta = LeanGesture.GetWorldDelta(trackedFingers, scrollPlaneDistance, cameraSourceProvider.NodeRawCamera);

            // Check that we've actually dragged a meaningful distance away from the start point. iOS will drag small distances when you just tap, causing the level increment to skip.
            if (!isDragging)
            {
                // Screen-space distance, measured on the first tracked finger only.
                float kMinDistanceForTouchDrag = 20f;
                if ((trackedFingers[0].ScreenPosition - trackedFingers[0].StartScreenPosition).magnitude > kMinDistanceForTouchDrag)
                {
                    isDragging = true;
                    Handler.StartDragWorld();
                }
            }

            if (isDragging)
            {
                Handler.DragWorld(-rawTouchDelta);
            }
        }

        // A drag ends on the first frame with no tracked fingers.
        if (trackedFingers.Count == 0 && isDragging)
        {
            isDragging = false;
            Handler.FinishDragWorld();
        }

        trackedFingers.Clear();
    }

    private void UpdateTrackedFingers()
    {
        List<LeanFinger> allFingers = LeanTouch.GetFingers(false, 0);

        // With no fingers at all, nothing is pruned and trackedFingers stays empty for this frame.
        if (allFingers == null || allFingers.Count < 1)
            return;

        // Clean up lifetime of pointer ids to only ones that still exist

        for (int i = 0; i < pointerIdsToInclude.Count; i++)
        {
            bool found = false;

            foreach (LeanFinger f in allFingers)
            {
                if (FingerMatchesPointerId(f, pointerIdsToInclude[i]))
                {
                    found = true;
                    break;
                }
            }

            if (!found)
            {
                pointerIdsToInclude.RemoveAt(i);
            }
        }

        // Setup the list of tracked fingers for this frame

        foreach (LeanFinger f in allFingers)
        {
            // We want to track any fingers that didn't start on valid GUI areas
            if (!f.StartedOverGui)
            {
                trackedFingers.Add(f);
            }

            // We also want to track fingers that started on GUI areas, but which
            // the UI components at those locations have determined we care about.
            for (int i = 0; i < pointerIdsToInclude.Count; i++)
            {
                if (FingerMatchesPointerId(f, pointerIdsToInclude[i]))
                {
                    trackedFingers.Add(f);
                }
            }
        }
    }

    /// <summary>
    /// Negative finger indexes compare directly. Real touches compare by their Unity fingerId.
    /// </summary>
    private bool FingerMatchesPointerId(LeanFinger finger, int pointerId)
    {
        // If we're using a mouse, there's no actual finger. We'll assume that no finger for the mouse
        // counts as a match. This ensures that SwitchBlade agrees to drag as required in the editor,
        // since Lean will still use a pointer Id for the assumed left mouse button.
        if (finger.Index < 0)
        {
            return finger.Index == pointerId;
        }
        // This finger actually exists, check if it matches our pointerId
        else if (finger.Index < Input.touchCount)
        {
            return Input.GetTouch(finger.Index).fingerId == pointerId;
        }
        // No touches are present but a mouse is - treat as a match
        else if (Input.touchCount == 0 && Input.mousePresent)
        {
            return true;
        }

        // Nothing matched
        return false;
    }

    // Touch Event Handlers

    private void OnFingerTap(LeanFinger finger)
    {
        // Taps that started over the GUI never reach the handler, even when their pointer id was
        // registered.
        if (!finger.StartedOverGui)
        {
            // Determine the point on the 3D node layout plane where we tapped.
            Vector3 scrollPlanePosition = Querier.GetScrollPlanePosition(finger.ScreenPosition);

            Handler.TappedOnEmptySpace(finger.ScreenPosition, scrollPlanePosition);
        }
        else
        {
            Snitch.Log("Touch started over UI, ignoring!");
        }
    }

    void IWorldMapDragHandler.HandleGUITouch(PointerEventData eventData)
    {
        Snitch.Log("Adding UI touch: " + eventData.pointerId);

        // Mouse binds are particular, if it's a mouse we want to use eventData.button
        // - https://docs.unity3d.com/ScriptReference/EventSystems.PointerEventData-pointerId.html
        if (eventData.pointerId < 0)
        {
            // Mouse pointer ids are negative, so the button number is stored instead.
            pointerIdsToInclude.Add((int)eventData.button);
        }
        else
        {
            pointerIdsToInclude.Add(eventData.pointerId);
        }
    }
}
