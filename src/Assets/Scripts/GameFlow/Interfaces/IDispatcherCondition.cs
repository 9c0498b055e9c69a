/*
 * Exposes a boolean condition as an observable, so dispatchers can react when it changes.
 */
using DALRARA.SwitchBlade.Util;

public interface IDispatcherCondition
{
    IObservableValue<bool> ObservableCondition { get; }
}
