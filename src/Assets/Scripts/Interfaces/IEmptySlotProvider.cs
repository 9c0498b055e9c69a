/// <summary>
/// Exposes a single EmptySlotProfile for callers to read.
/// </summary>
public interface IEmptySlotProvider
{
	EmptySlotProfile EmptySlotProfile { get; }
}
