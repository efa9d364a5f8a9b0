/*
 * On click, reports navigation from fromLoc to toLoc; the call takes the button name as its middle
 * argument.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class NavigationAnalyticOnPress : MonoBehaviour, IPointerClickHandler {
    public string fromLoc;
    public string toLoc;
    public string buttonPressed;

    public void OnPointerClick(PointerEventData eventData)
    {
        Analytics.DMOAnalyticsNavigationAction(fromLoc, buttonPressed, toLoc);
    }
}
