/// <summary>
/// Produces a queue segment on request.
/// </summary>
public interface IQueueSegmentCreator
{
    IQueueSegment RequestQueueSegment();
}
