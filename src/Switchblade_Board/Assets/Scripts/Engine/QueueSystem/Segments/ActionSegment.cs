/*
 * Instant segment whose Run invokes a stored delegate; the single-argument constructor supplies a
 * default QueueSegmentInfo.
 */
using UnityEngine;
using DALRARA.SwitchBlade.Util.Promise;

public class ActionSegment : InstantSegment
{
	System.Action action;

	public ActionSegment ( System.Action action, QueueSegmentInfo queueSegmentInfo )
		: base ( queueSegmentInfo )
	{
		this.action = action;
	}

	public ActionSegment ( System.Action action )
		: this ( action, new QueueSegmentInfo ( false, false, false, 0 ) )
	{
	}

	public override string SegmentName
	{
		get
		{
			return "Action Segment";
		}
	}

	public override void Run ()
	{
		if ( action != null )
		{
			action.Invoke ();
		}
	}

    /// <summary>
    /// Clearing the delegate turns any later Run into a no-op.
    /// </summary>
    public void Cancel()
    {
        action = null;
    }
}
