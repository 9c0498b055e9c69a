using System;

public class TimeWrapper : ITimeWrapper
{
    private static readonly DateTime kEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    private DateTime utcStartDateTime;
    private bool isStarted;

    public TimeWrapper(double epochUTCStartTime)
    {
        isStarted = epochUTCStartTime >= 0.0;
        utcStartDateTime = isStarted ? kEpoch.AddSeconds(epochUTCStartTime) : DateTime.MinValue;
    }

    public DateTime UTCStartDateTime
    {
        get { return utcStartDateTime; }
        set
        {
            utcStartDateTime = value;
            isStarted = true;
        }
    }

    public bool IsStarted
    {
        get { return isStarted; }
    }

    public double EpochUTCStartTime
    {
        get { return isStarted ? (utcStartDateTime - kEpoch).TotalSeconds : -1.0; }
    }

    public bool IsExpired(DateTime currentUTCDateTime, double durationInSeconds)
    {
        return isStarted && currentUTCDateTime >= utcStartDateTime.AddSeconds(durationInSeconds);
    }

    public TimeSpan TimeRemaining(DateTime currentUTCDateTime, double durationInSeconds)
    {
        if (!isStarted)
        {
            return TimeSpan.FromSeconds(durationInSeconds);
        }
        TimeSpan remaining = utcStartDateTime.AddSeconds(durationInSeconds) - currentUTCDateTime;
        return remaining > TimeSpan.Zero ? remaining : TimeSpan.Zero;
    }
}
