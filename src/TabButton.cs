/*
 * Tints a tab's child Image white when selected and grey otherwise, and can send itself a
 * synthetic click at Start so a default tab opens selected.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TabButton : MonoBehaviour
{
    public bool selectOnStart;

    void Start()
    {
        if (selectOnStart)
        {
            ExecuteEvents.Execute<IPointerClickHandler>(gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
        }
    }

    public void SetSelected(bool selected)
    {
        GetComponentInChildren<Image>().color = selected ? Color.white : Color.grey;
    }
}
