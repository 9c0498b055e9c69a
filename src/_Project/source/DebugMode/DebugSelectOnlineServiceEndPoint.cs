using SwitchBlade.Online;

public class DebugSelectOnlineServiceEndPoint : DebugSelectEnum<OnlineServiceEndPoint>
{
	public OnlineServiceEndPoint? EndPoint
	{
		get { return Selected; }
	}
}
