/*
 * Segment that finishes as soon as it starts: StartSegment raises started, then StopSegment raises
 * finished and resolves the promise. When QueueSystem retires a segment whose CheckPoint is set,
 * it clears its replay history.
 */
using UnityEngine;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util.Promise;

public class CheckPointSegment : BaseSegment, IQueueSegment
{

	public event QueueSegmentFinished OnQueueSegmentFinished = delegate{};
	public event QueueSegmentStarted OnQueueSegmentStarted = delegate { };

	int priority;
	Deferred segmentFinished;

	public CheckPointSegment ( int priority ) : base ( new QueueSegmentInfo ( false, true, true, 0 ) )
	{
		segmentFinished = new Deferred ();
		this.priority = priority;
        // Forces IsInterruptable false regardless of the info passed to the base.
        observableInterruptable.UpdateValue(false);
    }

	#region IQueueSegment implementation
	public IPromise SegmentFinished
	{
		get { return segmentFinished; }
	}

	public string SegmentName
	{
		get { return "Check Point"; }
	}

	public void FinishSegment ()
	{
		segmentFinished.Resolve ();
		OnQueueSegmentFinished ();
	}

	public void RegenerateSegment ()
	{
	}

	public void StartSegment ()
	{
		OnQueueSegmentStarted();
		StopSegment ();
	}

	public void StopSegment ()
	{
		OnQueueSegmentFinished ();
		segmentFinished.Resolve ();
	}
	#endregion
}
