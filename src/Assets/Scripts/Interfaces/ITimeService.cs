/*
 * Current UTC and local times, a time-changed event, and text formatters for float seconds or a
 * TimeSpan.
 */
using System;

public interface ITimeService
{
    DateTime CurrentUTCDateTime { get; }
    DateTime CurrentLocalDateTime { get; }

    event TimeChangedDelegate TimeChanged;

    string FormatForText(float timeInSeconds, bool shorten);
    string FormatForText(TimeSpan t, bool appendSeconds);
}
