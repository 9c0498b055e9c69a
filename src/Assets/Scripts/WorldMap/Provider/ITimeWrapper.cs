/*
 * Holds a UTC start time and answers expiry and remaining-time queries against a duration given in
 * seconds.
 */
using System;

public interface ITimeWrapper
{
    DateTime UTCStartDateTime { get; }

    bool IsExpired(DateTime currentUTCDateTime, double durationInSeconds);

    TimeSpan TimeRemaining(DateTime currentUTCDateTime, double durationInSeconds);
}
