using DALRARA.SwitchBlade.Util.Promise;

public abstract class InstantSegment : BaseSegment, IQueueSegment
{
	private Deferred segmentFinished = new Deferred();

	public InstantSegment(QueueSegmentInfo queueSegmentInfo)
		: base(queueSegmentInfo)
	{
	}

	public virtual string SegmentName
	{
		get
		{
			return GetType().Name;
		}
	}

	public IPromise SegmentFinished
	{
		get
		{
			return segmentFinished;
		}
	}

	public abstract void Run();

	public void StartSegment()
	{
		if (!segmentFinished.IsPending())
		{
			return;
		}
		Run();
		segmentFinished.Resolve();
	}

	public void StopSegment()
	{
	}

	public void RegenerateSegment()
	{
		segmentFinished = new Deferred();
	}
}
