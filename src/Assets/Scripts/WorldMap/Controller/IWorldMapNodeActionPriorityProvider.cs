/// <summary>
/// Supplies node action priority values through a single pop-style method.
/// </summary>
public interface IWorldMapNodeActionPriorityProvider {

	int PopNextNodeActionPriority();
}
