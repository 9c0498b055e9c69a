/// <summary>
/// An avatar that reports when it has fully loaded and can be returned to its pool.
/// </summary>
public interface IFillableSlotAvatar
{
    void ReturnToPool();
    bool FullyLoaded { get; }
}
