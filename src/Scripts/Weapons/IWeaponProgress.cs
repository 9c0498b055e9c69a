/*
 * Observable star tier, level and XP values for a weapon.
 */
using DALRARA.SwitchBlade.Util;

public interface IWeaponProgress {

	IObservableValue<int> StarTier { get; }

	IObservableValue<int> Level { get; }

	IObservableValue<int> XP { get; }
}
