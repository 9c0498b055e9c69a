/*
 * An inventory item's instance ID and its observable new flag.
 */
using DALRARA.SwitchBlade.Util;

public interface IInventoryItemInformation
{
    string InstanceID { get; }

    IObservableValue<bool> IsNew { get; }
}
