/*
 * Static helpers that log home-screen and age-gate events: age-gate results, naming or deleting a
 * snowglobe, and which IAP package led to the store.
 */
using UnityEngine;

public class UIAnalyticsHandler
{
    public static void RecordFinishAgeGate(bool success)
    {
        // Success and failure differ only in the action string; the context is age_gate either
        // way.
        if (success)
        {
            Analytics.DMOAnalyticsGameAction("age_gate",
                                "success",
                                string.Empty,
                                string.Empty);
        }
        else
        {
            Analytics.DMOAnalyticsGameAction("age_gate",
                                "failure",
                                string.Empty,
                                string.Empty);
        }
    }

    public static void RecordSnowglobeNameEdit()
    {
        Analytics.DMOAnalyticsGameAction("home_screen",
                                    "name_snowglobe",
                                    string.Empty,
                                    string.Empty);
    }

    public static void RecordSnowglobeDelete()
    {
        Analytics.DMOAnalyticsGameAction("home_screen",
                                    "delete_snowglobe",
                                    string.Empty,
                                    string.Empty);
    }

    public static void RecordNavigateToStore(StoreManager.IAP iap)
    {
      // Only the Anna, Olaf and Kristoff packages get a label; any other IAP value is sent with an
      // empty pressed text.
      string pressedText = "";

      if (iap == StoreManager.IAP.Anna)
        pressedText = "Anna_package";
      else if (iap == StoreManager.IAP.Olaf)
        pressedText = "Olaf_package";
      else if (iap == StoreManager.IAP.Kristoff)
        pressedText = "Kristoff_package";

      // The origin is fixed to home_screen and the destination to store_screen.
      Analytics.DMOAnalyticsNavigationAction("home_screen", 
                                            pressedText, 
                                            "store_screen");
    }
}
