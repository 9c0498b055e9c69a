/*
 * Instant segment whose Run does nothing; only its QueueSegmentInfo and name matter to the queue.
 */
using UnityEngine;
using DALRARA.SwitchBlade.Util.Promise;

public class EmptySegment : InstantSegment, IQueueSegment, IQueueSegmentLifetime
{
	public EmptySegment ( QueueSegmentInfo queueSegmentInfo )
		: base ( queueSegmentInfo )
    {
    }

    public override string SegmentName { get { return "Empty Segment"; } }

    public override void Run ()
    { }
}
