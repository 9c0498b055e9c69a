// Stand-in for the AppsFlyer SDK: keeps the settings and the launches tracked, sends nothing.
using System.Collections.Generic;

public static class AppsFlyer
{
    public static string DevKey { get; private set; }
    public static string AppID { get; private set; }
    public static string CustomerUserID { get; private set; }
    public static readonly List<string> TrackedLaunches = new List<string>();

    public static void setAppsFlyerKey(string key)
    {
        DevKey = key;
    }

    public static void setAppID(string appID)
    {
        AppID = appID;
    }

    public static void setCustomerUserID(string id)
    {
        CustomerUserID = id;
    }

    public static void trackAppLaunch()
    {
        TrackedLaunches.Add(CustomerUserID);
    }
}
