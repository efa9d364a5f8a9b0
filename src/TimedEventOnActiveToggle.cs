/*
 * Each time the object is disabled, reports under eventName how long it stayed enabled, measured
 * in scaled game time.
 */
using UnityEngine;

public class TimedEventOnActiveToggle : MonoBehaviour {
    public string eventName;
    private float startTime;
	
    private void OnEnable()
    {
        startTime = Time.time;
    }

    private void OnDisable()
    {
        Analytics.DMOAnalyticsTimedEvent(eventName, Time.time - startTime);
    }

}
