/// <summary>
/// Exposes the game object resource that holds an item's equipment logic.
/// </summary>
public interface IEquipment
{
    ObjectResource_GameObject EquipmentLogic { get; }
}
