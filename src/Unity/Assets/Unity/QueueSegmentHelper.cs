/*
 * Builds queue segments from a game object's components, either run one after another inside a
 * fresh QueueSystem or all together as concurrent segments. Caller-supplied segments come first,
 * then one segment per qualifying component, in component order.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

public class QueueSegmentHelper
{

    public QueueSegmentHelper()
    {
    }

    public QueueSystemSegment CreateQueueSegmentFromGameObject(GameObject gameObject, int priority, params IQueueSegment[] initialSegments)
    {
        // Each segment is queued in order behind the initial ones, and the wrapper is named after
        // the game object.
        var queueSystem = new QueueSystem(false);

        var segments = this.CreateSegments(gameObject, initialSegments);

        foreach (var segment in segments)
        {
            queueSystem.AddQueueSegment(segment, false);
        }

        return new QueueSystemSegment(queueSystem, gameObject.name, priority);
    }

    public ConcurrentQueueSegments CreateConcurrentQueueSegmentsFromGameObject(GameObject gameObject, int priority, params IQueueSegment[] initialSegments)
    {

        var segments = this.CreateSegments(gameObject, initialSegments);

        // Concurrent groups are marked as checkpoints, not interruptable and not disposable, with
        // the caller's priority.
        return new ConcurrentQueueSegments(segments, new QueueSegmentInfo(false, true, false, priority));
    }

    private List<IQueueSegment> CreateSegments(GameObject gameObject, IQueueSegment[] precedingSegments = null)
    {
        var segments = new List<IQueueSegment>();

        if (precedingSegments != null)
        {
            segments.AddRange(precedingSegments);
        }

        var components = new List<Component>();

        gameObject.GetComponents<Component>(components);

        foreach (var component in components)
        {
            // A component that creates its own segment wins over action-responder wrapping because
            // the checks are else-if; a null segment is skipped.
            if (component is IQueueSegmentCreator queueSegmentCreator)
            {
                var newSegment = queueSegmentCreator.RequestQueueSegment();
                if (newSegment != null)
                {
                    segments.Add(newSegment);
                }
            }
            else if (component is IActionResponder actionResponder)
            {
                // Plain responders get an empty response and default settings: priority 0 and
                // every flag off.
                var actionResponderSegment = new ActionResponderSegment(actionResponder, default(EmptyActionResponse), new QueueSegmentInfo(false, false, false, 0));
                segments.Add(actionResponderSegment);
            }
        }

        return segments;
    }
}
