using DALRARA.SwitchBlade;

public class ActionResponderSegment : InstantSegment
{
	private IActionResponder actionResponder;
	private ISwitchBladeWrapper provider;

	public ActionResponderSegment(IActionResponder actionResponder, ISwitchBladeWrapper provider, QueueSegmentInfo queueSegmentInfo)
		: base(queueSegmentInfo)
	{
		this.actionResponder = actionResponder;
		this.provider = provider;
	}

	public override string SegmentName
	{
		get
		{
			return "Action Responder Segment";
		}
	}

	public override void Run()
	{
		actionResponder.DispatchEvent(provider);
	}
}
