/*
 * Runs queued segments one at a time, highest Priority first. When a segment lands at the head of
 * the queue, or the running segment turns interruptable, ProcessQueue runs: it either starts the
 * head or preempts the running segment. Each started segment is wrapped so that its
 * SegmentFinished promise calls HandleNextQueueSegment, which records it in a history list and
 * starts the next unresolved segment. Cancelled segments that are neither disposable nor finished
 * are regenerated and requeued. RegenerateSegment replays the history since the last checkpoint.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util;

public class QueueSystem : IQueueSystem
{
	public event QueueSegmentInterrupted OnQueueSegmentInterrupted = delegate {};
	public event QueueSegmentAdded OnQueueSegmentAdded = delegate { };
	public event QueueSegmentRemoved OnQueueSegmentRemoved = delegate { };

	/// <summary>
	/// Pairs a segment with a one-shot completion callback. The callback is cleared after it fires,
	/// and RemoveCurrentQueueSegment also clears it, so a segment that finishes after being
	/// cancelled or replaced no longer advances the queue.
	/// </summary>
	private class RunningQueueSegment
	{
		public RunningQueueSegment ( IQueueSegment s, System.Action onFinished )
		{
			Segment = s;
			OnFinishedCallback = onFinished;
		}

		public void WatchCompletion ()
		{
			Segment.SegmentFinished.Always ( OnSegmentComplete );
		}

		public IQueueSegment Segment { get; private set; }
		public System.Action OnFinishedCallback { get; set; }

		private void OnSegmentComplete ()
		{
			if ( OnFinishedCallback != null )
			{
				OnFinishedCallback ();
				OnFinishedCallback = null;
			}
		}
	}

	private RunningQueueSegment runningItem;
	private bool isRunning;

	/// <summary>
	/// True from the moment a segment starts until the queue empties or Stop is called.
	/// QueueSystemSegment watches it to learn when a nested queue is done.
	/// </summary>
	private DALRARA.SwitchBlade.Util.ObservableStruct<bool> isRunningAnySegments = new DALRARA.SwitchBlade.Util.ObservableStruct<bool> ( false );


	public QueueSystem ( bool autoPlay = false )
	{
	    if ( autoPlay )
	    {
	        isRunning = true;
	    }
	}

	public IQueueSegment CurrentQueueSegment
	{
		get
		{
			if ( runningItem != null )
			{
				return runningItem.Segment;
			}
			return null;
		}
	}

    public IObservableValue<bool> AnyInterruptableExist
    {
        get
        {
            return anyInterruptableExist;
        }
    }

    #region Queue management
	public void Run ()
	{
		if ( !isRunning )
		{
			isRunning = true;
			ProcessQueue();
		}
	}

	/// <summary>
	/// The new segment starts at once only if it lands at index 0 while the queue is running;
	/// otherwise it waits its turn.
	/// </summary>
	public void AddQueueSegment ( IQueueSegment queueSegment, bool insertFront = false )
	{
		var insertPosition = InsertQueueSegment ( queueSegment, insertFront );
		OnQueueSegmentAdded(queueSegment);
		if ( insertPosition == 0 && isRunning )
		{
			ProcessQueue();
		}
	}

	/// <summary>
	/// Keeps the list sorted by descending Priority by inserting before the first entry with a
	/// lower priority, or lower-or-equal when the flag is set. With priorities [5,3,3,1], a new 3
	/// goes to index 3, after the existing 3s, or to index 1 with the flag. If no entry qualifies
	/// it is appended. Returns the index used.
	/// </summary>
	private int InsertQueueSegment ( IQueueSegment queueSegment, bool insertFrontOfSamePriority )
	{
		int index = queue.FindIndex ( x => 
			{
				if ( insertFrontOfSamePriority )
				{
					return x.Priority <= queueSegment.Priority;
				}
				return x.Priority < queueSegment.Priority;
			});

		if ( index == -1 )
		{
			index = queue.Count;
		}
		queue.Insert ( index, queueSegment );

		return index;
	}

	/// <summary>
	/// Starts the head when nothing is running. Otherwise it preempts the running segment only if
	/// that segment reports interruptable right now and the head's priority is strictly greater, so
	/// equal priorities never preempt.
	/// </summary>
	private void ProcessQueue ()
	{
		if ( queue.Count == 0 )
		{
			return;
		}

		var nextSegment = queue [ 0 ];
		bool startSegment = false;

		if ( runningItem != null )
		{
			if ( runningItem.Segment.IsInterruptable.Current && nextSegment.Priority > runningItem.Segment.Priority )
			{
				startSegment = true;
				CancelCurrent ();
			}
		}
		else
		{
			startSegment = true;
		}

		if ( startSegment )
		{
			queue.Remove ( nextSegment );
			HandleQueueSegment ( nextSegment );
		}
	}

	private void ReturnCurrentSegmentToQueue ()
	{
		InsertQueueSegment ( runningItem.Segment, true );
	}

	/// <summary>
	/// Stops the running segment, then does one of two things. It either regenerates the segment
	/// and reinserts it ahead of others of its priority so it reruns, or it moves it to the history
	/// and reports it removed. The interrupted event fires either way.
	/// </summary>
	private void CancelCurrent ()
	{
        
		if ( queue != null && runningItem != null )
		{
			runningItem.Segment.StopSegment();

			if ( !runningItem.Segment.Disposable && !runningItem.Segment.SegmentFinished.IsResolved() )
			{
				runningItem.Segment.RegenerateSegment();
				RemoveCurrentQueueSegment ( true );
			}
			else
			{
				var removedSegment = runningItem.Segment;
				RemoveCurrentQueueSegment ( false );
				OnQueueSegmentRemoved(removedSegment);
			}
			OnQueueSegmentInterrupted ();
		}
	}

	public void Stop ()
	{
		if ( isRunning )
		{
			isRunning = false;
			CancelCurrent ();
            isRunningAnySegments.UpdateValue(false);
		}
	}

	private void ProcessInterruptableValueChange ()
	{
		var current = runningItem.Segment.IsInterruptable.Current;
		Snitch.Log ( runningItem.Segment.SegmentName + " Interruptable Value changed to " + current );

		if ( current )
		{
			ProcessQueue ();
		}
	}

	private void SetCurrentQueueSegment ( IQueueSegment queueSegment )
	{
		RemoveCurrentQueueSegment ( true );

		runningItem = new RunningQueueSegment ( queueSegment, HandleNextQueueSegment );
		runningItem.Segment.IsInterruptable.OnValueChanged += ProcessInterruptableValueChange;
	}

	/// <summary>
	/// Unsubscribes and clears the callback, then either reinserts the segment or appends it to
	/// usedQueue. Finishing a CheckPoint segment empties usedQueue instead, so regeneration never
	/// replays past a checkpoint.
	/// </summary>
	private void RemoveCurrentQueueSegment ( bool returnToQueue = false )
	{
		if ( runningItem != null )
		{
			runningItem.Segment.IsInterruptable.OnValueChanged -= ProcessInterruptableValueChange;
			runningItem.OnFinishedCallback = null;

			if ( returnToQueue )
			{
				ReturnCurrentSegmentToQueue ();
			}
            else if (runningItem.Segment.CheckPoint)
            {
                usedQueue.Clear();
            }
            else {
                usedQueue.Add(runningItem.Segment);
            }
		}
        
		runningItem = null;
	}

	/// <summary>
	/// Retires the finished segment, then pops queue heads, discarding any whose promise is already
	/// resolved, and starts the first pending one. If the queue runs empty, isRunningAnySegments
	/// turns false and anyInterruptableExist is left unchanged.
	/// </summary>
	private void HandleNextQueueSegment ()
	{
		Snitch.Log ( "HandleNextQueueSegment" );
		OnQueueSegmentRemoved(runningItem.Segment);
		RemoveCurrentQueueSegment ();

		if ( queue.Count == 0 )
		{
            isRunningAnySegments.UpdateValue(false);
			return;
		}

		if ( queue.Count > 0 )
		{
			IQueueSegment nextSegment = null;
			bool isResolved = false;
			do
			{
				if(queue.Count == 0) {
					//Nothing left in the queue
					isRunningAnySegments.UpdateValue(false);
					return;
				}
				nextSegment = queue[0];
				queue.RemoveAt(0);
				isResolved = nextSegment.SegmentFinished.IsResolved();
			}
			while(isResolved);
			HandleQueueSegment ( nextSegment );
		}
        // True only when every remaining segment, the one just started included, reports
        // interruptable.
        var anyInterruptable = !RemainingSegments.Exists (x => !x.IsInterruptable.Current);
        anyInterruptableExist.UpdateValue(anyInterruptable);


    }

	private void HandleQueueSegment ( IQueueSegment queueSegment )
	{

		SetCurrentQueueSegment ( queueSegment );
		var item = runningItem;
		Snitch.Log ( "Queue System: Handling " + queueSegment.SegmentName );

		isRunningAnySegments.UpdateValue(true);
		queueSegment.StartSegment ();
		item.WatchCompletion ();
        
    }


    /// <summary>
    /// Reinserts the running segment while leaving runningItem set. It then replays the history
    /// from last to first, each at the front of its priority, which restores the order: history
    /// [A,B] of equal priority ends up as A, B.
    /// </summary>
    public void RegenerateSegment()
    {
        Snitch.Log("Regenerate Segment");
        if (runningItem != null)
        {
            ReturnCurrentSegmentToQueue();
        }

        for ( int i = usedQueue.Count - 1; i >= 0; --i )
        {
            InsertQueueSegment ( usedQueue [ i ], true );
        }
        usedQueue.Clear();
    }

    #endregion

    #region QueueSystem visualizations
    public List<IQueueSegment> RemainingSegments
	{
		get
		{
			var list = new List<IQueueSegment>();
			if ( runningItem != null )
			{
				list.Add ( runningItem.Segment );
			}

			foreach(var item in queue)
			{
				list.Add(item);
			}

			return list;
		}
	}
    public IEnumerable<QueueSegmentVisualInstance> QueueSystemVisuals
    {
        get
        {
            return queue.Select(x => x.QueueSegmentVisualization);
        }
    }

    public bool AnyIndisposableSegmentsExist
	{
		get
		{
			if ( runningItem != null && !runningItem.Segment.Disposable )
			{
				return true;
			}

			return RemainingSegments.Exists ( x => !x.Disposable );
		}
	}

	public IObservableValue<bool> IsRunningAnySegments { get { return isRunningAnySegments; } }
	#endregion

	#region Member Variables
	List<IQueueSegment> queue = new List<IQueueSegment>();
	/// <summary>
	/// Segments finished or cancelled without being requeued since the last CheckPoint segment.
	/// </summary>
	List<IQueueSegment> usedQueue = new List<IQueueSegment>();
	private ObservableStruct<bool> anyInterruptableExist = new ObservableStruct<bool>(false);
    #endregion
}
