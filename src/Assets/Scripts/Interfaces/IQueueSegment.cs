/*
 * A unit of queued work with a name, a visual, a priority and several flags; it can be started,
 * stopped and regenerated. Its completion promise comes from IQueueSegmentLifetime.
 */
using DALRARA.SwitchBlade.Util;
using DALRARA.SwitchBlade.Util.Promise;

public interface IQueueSegment : IQueueSegmentLifetime
{
    string SegmentName { get; }

    QueueSegmentVisualInstance QueueSegmentVisualization { get; }

    void StopSegment();
    void StartSegment();
    void RegenerateSegment();

    IObservableValue<bool> IsInterruptable { get; }
    bool CheckPoint { get; }
    bool Disposable { get; }
    int Priority { get; }
}
