/*
 * Lets a preview be dragged out of a scrolling UI list and dropped into the world. A drag that
 * leaves the UI clones this preview as a floating copy held in touchedObject. Later drags move the
 * copy over the grid. Ending the drag places the prefab if CreationManager accepts its type, then
 * removes the copy.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class GenericPreviewObject : PreviewObject, IDragHandler, IEndDragHandler, ITouchable {

    /// <summary>
    /// World-space y that the dragged copy hovers at while it follows the pointer.
    /// </summary>
    public const float FLOAT_HEIGHT = 0.3f;

    protected GameObject touchedObject;

    public bool pickedUp { get; set; }

    #region Input Handling
    public void OnEndDrag(PointerEventData eventData)
    {
        if (touchedObject != null)
        {
            CreateSpecific();

            Destroy(touchedObject);
            touchedObject = null;
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Object has been spawned
        if (touchedObject != null)
        {
            // The copy moves only while the pointer is over a grid location; otherwise it stays
            // where it last was.
            if (TouchManager.instance.GetGridLocation() != null)
            {
                Vector3 newPos = TouchManager.instance.GetWorldPosition();
                newPos.y = FLOAT_HEIGHT;
                touchedObject.transform.position = newPos;
            }
        }
        else if (PreviewCanvas.instance.LeftUI(eventData))
        {
            CreateObject(eventData);

        }
        else
        {
            HandleScrollDrag(eventData);
        }
    }

    private void CreateObject(PointerEventData eventData)
    {
        // Clones this preview rather than the prefab, then copies the prefab's scale so the copy
        // shows at the size the placed object will have.
        touchedObject = Instantiate(this.gameObject);
        touchedObject.transform.localScale = prefabToSpawn.transform.localScale;

        touchedObject.GetComponent<GenericPreviewObject>().pickedUp = true;
        ParticleManager.instance.PickupPreview(touchedObject.GetComponent<GenericPreviewObject>());

        PreviewManager.instance.previewObjects.Add(touchedObject);
    }

    protected virtual void CreateSpecific()
    {
        var canAdd = CreationManager.instance.AttemptAddType(objectType);
        if (canAdd)
        {
            Instantiate(prefabToSpawn, touchedObject.transform.position, touchedObject.transform.rotation);
        }
        PreviewManager.instance.CheckFinishedPreview(touchedObject);

        Destroy(touchedObject);
    }
    #endregion
    #region ITouchable implementation

    public Transform GetTransform()
    {
        return transform;
    }

    public void Pickup()
    {
    }

    public void Drop()
    {
    }

    public GridLocation[] GetHighlighted()
    {
        return null;
    }

    public GridHighlight.DisplayState GetDisplayState(ITouchable selected)
    {
        return GridHighlight.DisplayState.Highlight;
    }

    #endregion
}
