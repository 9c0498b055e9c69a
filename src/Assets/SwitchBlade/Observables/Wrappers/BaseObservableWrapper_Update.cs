namespace DALRARA.SwitchBlade.Util
{
	public abstract partial class BaseObservableWrapper<TReported, TObserved>
	{
		private IObservable<TReported> subscribedReporter;

		/// <summary>
		/// Swaps the wrapped observable, and re-evaluates the reported value.
		/// </summary>
		/// <param name="toWrap">The observable to wrap (may be null).</param>
		/// <param name="forceUpdate">Re-evaluate even if toWrap is already the wrapped observable (e.g. the default value changed).</param>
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

		/// <summary>
		/// Recomputes which observable reports our value, moves the subscription over to it, then checks the reported value.
		/// </summary>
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
				// The wrapped observable is already listened to; only a separate reporter needs its own subscription.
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
