// Stand-in for the Google Universal Analytics plug-in (Analytics behaviour and its hit builder): hits are built and kept, nothing is sent.
using System.Collections.Generic;
using UnityEngine;

public class GoogleUniversalAnalytics
{
    public enum HitType
    {
        Screenview,
        Event
    }

    private Dictionary<string, string> hit;

    public GoogleUniversalAnalytics(string trackingID, string appName, string appVersion)
    {
        TrackingID = trackingID;
        AppName = appName;
        AppVersion = appVersion;
        SentHits = new List<Dictionary<string, string>>();
    }

    public string TrackingID { get; private set; }
    public string AppName { get; private set; }
    public string AppVersion { get; private set; }
    public List<Dictionary<string, string>> SentHits { get; private set; }

    public void beginHit(HitType type)
    {
        hit = new Dictionary<string, string>
        {
            { "v", "1" },
            { "tid", TrackingID },
            { "an", AppName },
            { "av", AppVersion },
            { "t", type == HitType.Event ? "event" : "screenview" }
        };
    }

    public void addEventCategory(string category)
    {
        hit["ec"] = category;
    }

    public void addEventAction(string action)
    {
        hit["ea"] = action;
    }

    public void addEventLabel(string label)
    {
        hit["el"] = label;
    }

    public void addEventValue(int value)
    {
        hit["ev"] = value.ToString();
    }

    public void addCustomDimension(int index, string value)
    {
        hit["cd" + index] = value;
    }

    public void sendHit()
    {
        SentHits.Add(hit);
        hit = null;
    }

    public void sendAppScreenHit(string screenName)
    {
        beginHit(HitType.Screenview);
        hit["cd"] = screenName;
        sendHit();
    }
}

public class Analytics : MonoBehaviour
{
    public string trackingID;
    public string appName;
    public string appVersion;
    public string newLevelAnalyticsEventPrefix;
    public bool useOfflineCache;
    public bool sendExceptions;
    public bool sendSystemInfo;

    public GoogleUniversalAnalytics gua { get; private set; }

    private void Awake()
    {
        gua = new GoogleUniversalAnalytics(trackingID, appName, appVersion);
    }
}
