/*
 * Measures how long destruction mode stays on and reports it as a timed event; a static helper
 * also records each deleted item.
 */
using UnityEngine;
using System.Collections;

public class DestructionAnalyticsHandler : MonoBehaviour
{
    private void Awake()
    {
        DestructionManager.OnDestuctionModeChange += DestructionModeChange;
    }

    private void OnDestroy()
    {
        DestructionManager.OnDestuctionModeChange -= DestructionModeChange;
    }

    /// <summary>
    /// Only the switch to on starts timing; the coroutine detects the switch back off by polling.
    /// </summary>
    void DestructionModeChange(bool newState)
    {
        if (newState)
        {
            StartCoroutine(WatchDestructionModeOn());
        }
    }

    IEnumerator WatchDestructionModeOn()
    {
        float startTime = Time.time;

        // Checked every frame. If this object is destroyed, the coroutine stops and the duration
        // is never sent.
        while (DestructionManager.instance.destructionMode)
        {
            yield return null;
        }

        RecordDestructionTime(Time.time - startTime);
    }

    public void RecordDestructionTime(float timeTaken)
    {
        Analytics.DMOAnalyticsTimedEvent("freeze_time", timeTaken);
    }

    public static void RecordDestroyObject()
    {
        Analytics.DMOAnalyticsGameAction("shatter",
                                    "delete_item",
                                    string.Empty,
                                    string.Empty);
    }
}
