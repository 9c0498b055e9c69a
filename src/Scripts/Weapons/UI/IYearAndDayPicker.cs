/*
 * Date picker that raises an event when the date changes and accepts updates from outside.
 */
using System;

public interface IYearAndDayPicker {

	event Action<DateTime> OnYearAndDayChanged;

	void UpdateYearAndDay (DateTime yearAndDay);
}
