/// <summary>
/// A queue segment that can also be told to finish explicitly through FinishSegment.
/// </summary>
public interface IFinishableQueueSegment : IQueueSegment
{
    void FinishSegment();
}
