/// <summary>
/// Accepts queue segments that callers add to it.
/// </summary>
public interface IQueueSegmentReceiver
{
    void AddSegment(IQueueSegment segment);
}
