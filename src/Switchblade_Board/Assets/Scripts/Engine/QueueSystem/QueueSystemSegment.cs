/*
 * Wraps a whole QueueSystem as one segment so a nested queue can run inside an outer one. Priority
 * is fixed at construction, IsInterruptable mirrors the nested queue's AnyInterruptableExist, and
 * Disposable holds only while that queue has no indisposable segments. StartSegment runs the
 * optional OnWillExecute hook and then the nested queue. SegmentFinished resolves once the nested
 * queue reports it is running no segments.
 */
using UnityEngine;
using System.Collections;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util;
using DALRARA.SwitchBlade.Util.Promise;

public class QueueSystemSegment : BaseSegment, IQueueSegment, IQueueSegmentLifetime
{
	public event QueueSegmentFinished OnQueueSegmentFinished = delegate{};
	public event QueueSegmentStarted OnQueueSegmentStarted = delegate { };

	QueueSegmentInfo info;
	int priority;
	Deferred isFinished = new Deferred ();

	public QueueSystemSegment ( QueueSystem queue, string name, int priority, System.Action<QueueSystem> onWillExecute = null )
		: base ( default(QueueSegmentInfo))
	{
		OnWillExecute = onWillExecute;
		SegmentName = name;
		this.priority = priority;
		this.Queue = queue;
	}

	public QueueSystem Queue { get; private set; }
	public System.Action< QueueSystem > OnWillExecute { get; set; }

	#region IQueueSegment implementation
	public string SegmentName { get; private set; }

	public override int Priority
	{
		get
		{ 
			return priority;
		}
	}

	public override IObservableValue< bool > IsInterruptable
	{
		get
		{
			return Queue.AnyInterruptableExist;
		}
	}

	public IPromise SegmentFinished
	{
		get
		{ 
			return isFinished;
		}
	}

	public override bool CheckPoint
	{
		get
		{
			return false;
		}
	}

	public override bool Disposable
	{
		get
		{
			return !Queue.AnyIndisposableSegmentsExist;
		}
	}
	#endregion

	#region IQueueSegmentLifetime implementation
	public void StopSegment ()
	{
		Queue.IsRunningAnySegments.OnValueChanged -= CheckFinished;
		Queue.Stop ();
	}

	public void StartSegment ()
	{
		if ( OnWillExecute != null )
		{
			OnWillExecute ( Queue );
		}

		Queue.Run ();
		// An empty nested queue never changes the flag, so completion is resolved here rather than
		// waiting for a notification.
		if ( !Queue.IsRunningAnySegments.Current )
		{
			if ( isFinished.IsPending () )
			{
				isFinished.Resolve ();
				OnQueueSegmentFinished ();
			}
		}
		else
		{
            Queue.IsRunningAnySegments.OnValueChanged += CheckFinished;
        }

        OnQueueSegmentStarted();
	}

    /// <summary>
    /// Unsubscribes before resolving, and the IsPending check keeps the finished event from firing
    /// twice.
    /// </summary>
    void CheckFinished()
    {
        if(!Queue.IsRunningAnySegments.Current)
        {
            Queue.IsRunningAnySegments.OnValueChanged -= CheckFinished;
            if (isFinished.IsPending())
            {
                isFinished.Resolve();
                OnQueueSegmentFinished();
            }
        }
        
    }

    public void RegenerateSegment ()
    {
        
    }

    #endregion
}
