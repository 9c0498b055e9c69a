/*
 * Hands segments to a QueueSystem, always without insertFront, so each joins the back of its
 * priority group.
 */
using UnityEngine;

public class QueueSystemSegmentReceiver : IQueueSegmentReceiver
{
	private QueueSystem queue;

	public QueueSystemSegmentReceiver ( QueueSystem queue)
	{
		this.queue = queue;
	}

	#region IQueueSegmentReceiver implementation
	public void AddSegment ( IQueueSegment segment )
	{
		queue.AddQueueSegment ( segment );
	}
	#endregion
}
