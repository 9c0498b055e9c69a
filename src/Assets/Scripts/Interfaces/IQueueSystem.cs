/*
 * A queue system that exposes its segment visuals, add and remove events, and an observable flag
 * for running segments.
 */
using System.Collections.Generic;
using DALRARA.SwitchBlade.Util;

public interface IQueueSystem
{
    IEnumerable<QueueSegmentVisualInstance> QueueSystemVisuals { get; }

    event QueueSegmentAdded OnQueueSegmentAdded;
    event QueueSegmentRemoved OnQueueSegmentRemoved;

    IObservableValue<bool> IsRunningAnySegments { get; }
}
