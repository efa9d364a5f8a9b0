/*
 * Relays pointer events from a scroll-view item to two places. The enclosing ScrollRect gets them
 * so dragging still scrolls the list. The item's first child gets them by SendMessage.
 * DontRequireReceiver makes a child without the named method a silent no-op. The code assumes a
 * first child and a ScrollRect ancestor exist.
 */
using UnityEngine;
using UnityEngine.EventSystems;

// used for things in the scroll view that can be dragged into the world
public class PreviewParentTouchHandler : MonoBehaviour, IDragHandler, IEndDragHandler, IBeginDragHandler, IPointerClickHandler
{
    public void OnPreviewPointerDown(PointerEventData eventData)
    {
        // A child with a method of this name, such as TouchHandler's OnPreviewPointerDown,
        // receives the event.
        transform.GetChild(0).SendMessage("OnPreviewPointerDown", eventData, SendMessageOptions.DontRequireReceiver);
    }

    public virtual void OnBeginDrag(PointerEventData eventData)
    {
        GetComponentInParent<UnityEngine.UI.ScrollRect>().OnBeginDrag(eventData);

        transform.GetChild(0).SendMessage("OnBeginDrag", eventData, SendMessageOptions.DontRequireReceiver);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        GetComponentInParent<UnityEngine.UI.ScrollRect>().OnEndDrag(eventData);

        transform.GetChild(0).SendMessage("OnEndDrag", eventData, SendMessageOptions.DontRequireReceiver);
    }

    public void OnDrag(PointerEventData eventData)
    {
        GetComponentInParent<UnityEngine.UI.ScrollRect>().OnDrag(eventData);

        transform.GetChild(0).SendMessage("OnDrag", eventData, SendMessageOptions.DontRequireReceiver);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        transform.GetChild(0).SendMessage("OnPointerClick", eventData, SendMessageOptions.DontRequireReceiver);
    }

    public void HandleDrag(PointerEventData eventData)
    {

    }
}
