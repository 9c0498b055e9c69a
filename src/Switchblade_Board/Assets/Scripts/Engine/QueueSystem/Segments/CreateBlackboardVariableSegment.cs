/*
 * Instant segment that calls its factory when run and stores the result in the BlackBoard under
 * its id. The object is created at run time, not at construction.
 */
using UnityEngine;

public class CreateBlackboardVariableSegment : InstantSegment
{
	BlackBoard blackBoard;
	string id;
	System.Func<object> objectCreationMethod;

	public CreateBlackboardVariableSegment ( BlackBoard blackBoard, string id, System.Func< object> objectCreationMethod, QueueSegmentInfo queueSegmentInfo )
		: base ( queueSegmentInfo )
	{
		this.blackBoard = blackBoard;
		this.id = id;
		this.objectCreationMethod = objectCreationMethod;
	}

	public override string SegmentName
	{
		get
		{
			return "BlackBoard";
		}
	}

	public override void Run ()
	{
		var obj = objectCreationMethod ();
		blackBoard.Store ( id, obj );
	}
}
