/*
 * Static helpers that turn building steps into analytics calls: starting a build, picking a
 * geometry choice, picking a character, and finishing, which also logs the elapsed build time.
 * Each builder is identified by the saveId of the SaveableObject on the same object.
 */
using UnityEngine;

public class BuildingAnalyticsHandler {
    /// <summary>
    /// Sends the timed event before the finish action. The builder must carry a SaveableObject,
    /// because otherwise GetComponent returns null and reading saveId throws.
    /// </summary>
    public static void RecordBuildingTime(ProcessBuildStages builder, float timeTaken)
    {
        Analytics.DMOAnalyticsTimedEvent("build_time", timeTaken);
        
        Analytics.DMOAnalyticsGameAction("building", 
                                     "finish_building", 
                                     builder.GetComponent<SaveableObject>().saveId, 
                                     string.Empty);
    }

    public static void RecordStartBuildingChoice(ProcessBuildStages builder)
    {
        Analytics.DMOAnalyticsGameAction("building",
                             "start_building",
                             builder.GetComponent<SaveableObject>().saveId,
                             string.Empty);
    }

    public static void RecordBuildingChoice(int choiceNum)
    {
        Analytics.DMOAnalyticsGameAction("building",
                                    "choose_geo",
                                    choiceNum.ToString(),
                                    string.Empty);
    }

    public static void RecordCharacterChoice(GameObject characterChoice)
    {
        Analytics.DMOAnalyticsGameAction("building",
                                    "choose_character",
                                    characterChoice.GetComponent<Character>().characterType.ToString(),
                                    string.Empty);
    }
}
