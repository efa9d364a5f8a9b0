/*
 * Reports an ad interaction to analytics on each click, sending the three inspector-set strings
 * unchanged.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class AdAnalyticsOnPress : MonoBehaviour, IPointerClickHandler
{
    public string creative;
    public string placement;
    public string type;

    public void OnPointerClick(PointerEventData eventData)
    {
        Analytics.DMOAnalyticsAdAction(creative, placement, type);
    }
}
