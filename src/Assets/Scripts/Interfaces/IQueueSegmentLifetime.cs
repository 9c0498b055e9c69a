/*
 * Exposes a promise tied to the finishing of a queue segment.
 */
using DALRARA.SwitchBlade.Util.Promise;

public interface IQueueSegmentLifetime
{
    IPromise SegmentFinished { get; }
}
