/*
 * On click, logs a game action built from the inspector context and action, with empty detail
 * fields.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class GameActionOnPress : MonoBehaviour, IPointerClickHandler
{
    public string context;
    public string action;

    public void OnPointerClick(PointerEventData eventData)
    {
        Analytics.DMOAnalyticsGameAction(context, action, string.Empty, string.Empty);
    }
}
