using System;
using UnityEngine;

public class TimeService : MonoBehaviour, ITimeService
{
    private int lastReportedSecond = -1;
    private TimeChangedDelegate timeChanged = delegate { };

    public event TimeChangedDelegate TimeChanged
    {
        add { timeChanged += value; lastReportedSecond = -1; }
        remove { timeChanged -= value; }
    }

    public DateTime CurrentUTCDateTime
    {
        get { return DateTime.UtcNow; }
    }

    public DateTime CurrentLocalDateTime
    {
        get { return CurrentUTCDateTime.ToLocalTime(); }
    }

    private void Update()
    {
        DateTime now = CurrentUTCDateTime;
        if (now.Second != lastReportedSecond)
        {
            lastReportedSecond = now.Second;
            timeChanged(now);
        }
    }

    public string FormatForText(float timeInSeconds, bool shorten)
    {
        return FormatForText(TimeSpan.FromSeconds(Mathf.Max(0f, timeInSeconds)), !shorten);
    }

    public string FormatForText(TimeSpan t, bool appendSeconds)
    {
        if (t.TotalHours >= 1.0)
        {
            string text = (int)t.TotalHours + "h " + t.Minutes + "m";
            return appendSeconds ? text + " " + t.Seconds + "s" : text;
        }
        if (t.TotalMinutes >= 1.0)
        {
            return appendSeconds ? t.Minutes + "m " + t.Seconds + "s" : t.Minutes + "m";
        }
        return t.Seconds + "s";
    }
}
