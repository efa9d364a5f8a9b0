/*
 * Static helpers that log quest acceptance and completion. Acceptance sends the character type;
 * completion sends the building id, with the character type as the second detail.
 */
using UnityEngine;

public class QuestAnalyticsHandler : MonoBehaviour {
    public static void RecordClickedQuest(Character character)
    {
        Analytics.DMOAnalyticsGameAction("quest",
                            "accept_quest",
                            character.characterType.ToString(),
                            string.Empty);
    }

    public static void RecordFinishedQuest(Character character, string buildingId)
    {
        Analytics.DMOAnalyticsGameAction("quest",
                            "finish_quest",
                            buildingId,
                            character.characterType.ToString());
    }
}
