/*
 * Sends drag and click events to whatever occupies the grid cell under the pointer, if the
 * occupier has a TouchHandler. Drags and clicks over other cells fall back to DragCamera, so the
 * camera pans. Each event looks the cell up again from the raycast world position, which replaces
 * the gridLoc cached in Awake.
 */
using UnityEngine.EventSystems;

public class GridLocationDragCamera : DragCamera, IDragHandler, IEndDragHandler, IBeginDragHandler, IPointerClickHandler, IEventSystemHandler
{
    private GridLocation gridLoc;

    private void Awake()
    {
        this.gridLoc = base.GetComponent<GridLocation>();
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // Begin and end drag have no camera fallback; only OnDrag and OnPointerClick defer to the
        // base class.
        this.gridLoc = GridManager.instance.GetGridLocationAtWorldPoint(eventData.pointerCurrentRaycast.worldPosition);
        if (this.gridLoc != null && this.gridLoc.Occupier != null && this.gridLoc.Occupier.GetComponent<TouchHandler>() != null)
        {
            this.gridLoc.Occupier.GetComponent<TouchHandler>().OnBeginDrag(eventData);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        this.gridLoc = GridManager.instance.GetGridLocationAtWorldPoint(eventData.pointerCurrentRaycast.worldPosition);
        if (this.gridLoc != null && this.gridLoc.Occupier != null && this.gridLoc.Occupier.GetComponent<TouchHandler>() != null)
        {
            this.gridLoc.Occupier.GetComponent<TouchHandler>().OnEndDrag(eventData);
        }
    }

    public override void OnDrag(PointerEventData eventData)
    {
        // The cell is read again on every drag step. A drag that moves from an occupied cell onto
        // an empty one switches from driving the occupier to panning the camera.
        this.gridLoc = GridManager.instance.GetGridLocationAtWorldPoint(eventData.pointerCurrentRaycast.worldPosition);
        if (this.gridLoc != null && this.gridLoc.Occupier != null && this.gridLoc.Occupier.GetComponent<TouchHandler>() != null)
        {
            this.gridLoc.Occupier.GetComponent<TouchHandler>().OnDrag(eventData);
        }
        else
        {
            base.OnDrag(eventData);
        }
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        this.gridLoc = GridManager.instance.GetGridLocationAtWorldPoint(eventData.pointerCurrentRaycast.worldPosition);
        if (this.gridLoc != null && this.gridLoc.Occupier != null && this.gridLoc.Occupier.GetComponent<TouchHandler>() != null)
        {
            this.gridLoc.Occupier.GetComponent<TouchHandler>().OnPointerClick(eventData);
        }
        else
        {
            base.OnPointerClick(eventData);
        }
    }
}
