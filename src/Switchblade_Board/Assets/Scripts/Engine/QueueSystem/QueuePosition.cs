public static class QueuePosition
{
	public const int BEHIND_HIGH = 1;
}
