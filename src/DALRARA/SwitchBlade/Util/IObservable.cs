using System;

namespace DALRARA.SwitchBlade.Util
{
	public interface IObservable<T>
	{
		event Action OnValueChanged;

		bool TryGetCurrentValue(out T value);
	}

	public interface IObservableValue<T> : IObservable<T>
	{
		T Current { get; }
	}
}
