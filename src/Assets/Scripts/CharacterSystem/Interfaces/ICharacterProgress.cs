/*
 * Observable star tier, level and XP, so listeners can react to progression changes.
 */
using DALRARA.SwitchBlade.Util;

public interface ICharacterProgress
{
    IObservableValue<int> StarTier { get; }
    IObservableValue<int> Level { get; }    
    IObservableValue<int> XP { get; }
}
