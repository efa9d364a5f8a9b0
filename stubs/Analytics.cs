// Stand-in for the analytics SDK's bridge (not available here): each event is written to the log as a line
// "Analytics <event>: <values>". The remote level-load hooks answer that no level load was requested.
using UnityEngine;

public static class Analytics
{
    public static void DMOAnalyticsGameAction(string context, string action, string label, string value)
    {
        Report("GameAction", context, action, label, value);
    }

    public static void DMOAnalyticsTimedEvent(string eventName, float seconds)
    {
        Report("TimedEvent", eventName, seconds.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture));
    }

    public static void DMOAnalyticsNavigationAction(string from, string buttonPressed, string to)
    {
        Report("NavigationAction", from, buttonPressed, to);
    }

    public static void DMOAnalyticsPageView(string location)
    {
        Report("PageView", location);
    }

    public static void DMOAnalyticsAdAction(string creative, string placement, string type)
    {
        Report("AdAction", creative, placement, type);
    }

    public static bool DorteroWantsLevelLoad()
    {
        return false;
    }

    public static string DorteroGetLevelToLoad()
    {
        return string.Empty;
    }

    public static void DorteroClearLevelLoad()
    {
    }

    static void Report(string eventName, params string[] values)
    {
        Debug.Log("Analytics " + eventName + ": " + string.Join(", ", values));
    }
}
