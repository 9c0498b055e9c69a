namespace SwitchBlade.Online
{
	public enum OnlineServiceEndPoint
	{
		Sandbox,
		Staging,
		Production
	}
}
