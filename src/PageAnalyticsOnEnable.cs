/*
 * Logs a page view for location each time the object is enabled.
 */
using UnityEngine;

public class PageAnalyticsOnEnable : MonoBehaviour {
    public string location;

    void OnEnable()
    {
        Analytics.DMOAnalyticsPageView(location);
    }
}
