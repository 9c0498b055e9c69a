namespace DALRARA.SwitchBlade.Util
{
	public abstract partial class BaseObservableWrapper<TReported, TObserved>
	{
		private IObservable<TReported> subscribedReporter;

		public void UpdateWrappedObservable(IObservable<TObserved> toWrap, bool forceUpdate)
		{
			if (!forceUpdate && ReferenceEquals(toWrap, CurrentWrappedObservable))
			{
				return;
			}

			if (!ReferenceEquals(toWrap, CurrentWrappedObservable))
			{
				if (CurrentWrappedObservable != null)
				{
					CurrentWrappedObservable.OnValueChanged -= WrappedObservable_OnValueChanged;
				}
				CurrentWrappedObservable = toWrap;
				if (CurrentWrappedObservable != null)
				{
					CurrentWrappedObservable.OnValueChanged += WrappedObservable_OnValueChanged;
				}
			}

			UpdateReporter();
		}

		private void WrappedObservable_OnValueChanged()
		{
			UpdateReporter();
		}

		private void Reporter_OnValueChanged()
		{
			CheckReportedValue();
		}

		private void UpdateReporter()
		{
			IObservable<TReported> newReporter = null;
			if (CurrentWrappedObservable != null)
			{
				newReporter = GetReportingObservable(CurrentWrappedObservable);
			}

			if (!ReferenceEquals(newReporter, CurrentReporter))
			{
				if (subscribedReporter != null)
				{
					subscribedReporter.OnValueChanged -= Reporter_OnValueChanged;
					subscribedReporter = null;
				}
				CurrentReporter = newReporter;
				if (CurrentReporter != null && !ReferenceEquals(CurrentReporter, CurrentWrappedObservable))
				{
					subscribedReporter = CurrentReporter;
					subscribedReporter.OnValueChanged += Reporter_OnValueChanged;
				}
			}

			CheckReportedValue();
		}
	}
}
