using System;

namespace DALRARA.SwitchBlade.Util
{
	/// <summary>
	/// A value that may or may not currently be set, and that reports whenever it changes.
	/// </summary>
	public interface IObservable<T>
	{
		event Action OnValueChanged;

		bool TryGetCurrentValue(out T value);
	}

	/// <summary>
	/// An observable that always has a current value.
	/// </summary>
	public interface IObservableValue<T> : IObservable<T>
	{
		T Current { get; }
	}
}
