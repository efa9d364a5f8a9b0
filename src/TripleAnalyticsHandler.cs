/*
 * Logs prop analytics. A listener on the TripleGridObject's drop event reports successful or
 * failed moves, and static helpers report customization time, customization choices and the
 * creation of higher-level props. Props are labelled by the TripleHandler's type and level, with
 * the stored level shifted up by one for reporting.
 */
using UnityEngine;

public class TripleAnalyticsHandler : MonoBehaviour
{
    private TripleGridObject triple;
    private TripleHandler tripleHandler;

    void Awake()
    {
        triple = GetComponent<TripleGridObject>();
        tripleHandler = GetComponent<TripleHandler>();
        triple.OnDropped += OnDrop;
        
    }

    private void OnDestroy()
    {
        // Skips unsubscribing when the TripleGridObject was missing or is already destroyed.
        if (triple == null)
        {
            return;
        }
        triple.OnDropped -= OnDrop;
    }

    protected void OnDrop(bool success)
    {
        // Example: a TripleHandler at level 1 yields the type name followed by _2.
        string action = tripleHandler.type.ToString() + "_" + (tripleHandler.level + 1).ToString();

        if (success)
        {
            Analytics.DMOAnalyticsGameAction("prop",
                                            "move_prop_success",
                                            action,
                                            string.Empty);
        }
        else
        {
            Analytics.DMOAnalyticsGameAction("prop",
                                            "move_prop_failure",
                                            action,
                                            string.Empty);
        }
        
    }

    public static void RecordCustomizationTime(float timePassed)
    {
        Analytics.DMOAnalyticsTimedEvent("prop_customize", timePassed);
    }

    public static void RecordCreationEvent(GameObject created)
    {
        int level = created.GetComponent<TripleHandler>().level + 1;

        // A stored level of 1 reports 2nd_prop_quad; any other stored level reports 3rd_prop_quad.
        if (level == 2)
        {
            Analytics.DMOAnalyticsGameAction("prop",
                                                    "2nd_prop_quad",
                                                    created.GetComponent<TripleHandler>().type.ToString(),
                                                    string.Empty);
        }
        else
        {
            Analytics.DMOAnalyticsGameAction("prop",
                                                    "3rd_prop_quad",
                                                    created.GetComponent<TripleHandler>().type.ToString() ,
                                                    string.Empty);
        }
    }

    /// <summary>
    /// The chosen subtype index is sent as its decimal string in the second detail field.
    /// </summary>
    public static void RecordCustomizationChoice(string type, int subTypeChoice)
    {
        Analytics.DMOAnalyticsGameAction("prop",
                            "prop_customization",
                            type,
                            subTypeChoice.ToString());
    }
}
