/*
 * Runs a group of queue segments side by side. Start, stop and regenerate calls go to every child
 * in list order, and the group's finish promise is built from the children's own finish promises.
 */
using System.Collections.Generic;
using System.Linq;
using DALRARA.SwitchBlade.Util.Promise;

public class ConcurrentQueueSegments : BaseSegment, IQueueSegment
{
    private readonly List<IQueueSegment> queueSegments;
    private readonly IPromise segmentFinished;

    public ConcurrentQueueSegments(IEnumerable<IQueueSegment> queueSegments, QueueSegmentInfo queueSegmentInfo ) : base(queueSegmentInfo)
    {
        this.queueSegments = queueSegments.ToList();
        // The input is copied to a list first, so the promise and the later loops all use one
        // fixed set of children, even if the source enumerable is lazy.
        this.segmentFinished = Deferred.When(this.queueSegments.Select(x => x.SegmentFinished));
        this.segmentFinished.DebugObject = this;
    }

    public IPromise SegmentFinished => this.segmentFinished;

    public string SegmentName => "ConcurrentQueueSegment";

    public void RegenerateSegment()
    {
        foreach (var queueSegment in this.queueSegments)
        {
            queueSegment.RegenerateSegment();
        }
    }

    public void StartSegment()
    {
        foreach (var queueSegment in this.queueSegments)
        {
            queueSegment.StartSegment();
        }
    }

    public void StopSegment()
    {
        foreach (var queueSegment in this.queueSegments)
        {
            queueSegment.StopSegment();
        }
    }
}
