/*
 * Queue segment event signatures for added, removed, started, finished and interrupted, plus a
 * queue update that carries the current segment and the full list.
 */
using System.Collections.Generic;

public delegate void QueueSegmentAdded (IQueueSegment queueSegment);
public delegate void QueueSegmentFinished ();
public delegate void QueueSegmentInterrupted ();
public delegate void QueueSegmentRemoved (IQueueSegment queueSegment);
public delegate void QueueSegmentStarted ();
public delegate void QueueUpdated(IQueueSegment currentQueueSegment, List<IQueueSegment> queue);
