/*
 * Tracks a multi-cell object on the grid: while enabled it adds its cell area to a shared counter,
 * it records which grid cells it occupies, and it moves its transform to the average placement
 * point of those cells. The grid reports a placement through HandleSuccessfulPlace, which stores
 * the cells and snaps the object into place. ReleaseCurrentLocation hands the cells back to the
 * grid manager one at a time. Two coroutines drive touch interaction: one lifts the object while a
 * tap waits to become a drag, and the other makes the object follow the touched cell each frame.
 * Subclasses fill in the empty placement, pickup and drop hooks.
 */
using UnityEngine;

public class GridObject : MonoBehaviour, ITouchable
{
    public int width = 1;
    public int height = 1;
    public bool selected;
    public bool pickedUp { get; set; }
    public bool waitingForDrag {get; set;}
    /// <summary>
    /// Grid coordinates of the occupied cells, or null once released; oldLocation is read by
    /// GetGridLocation while the object is picked up, but nothing in this class assigns it.
    /// </summary>
    protected Vector2[] currentLocation;
    protected Vector2[] oldLocation;

    /// <summary>
    /// Resting position saved by SetToCurrentLocation; the hover coroutine lifts the object from
    /// here and returns it here.
    /// </summary>
    protected Vector3 lastPos;

    public void OnEnable()
    {
        // Enable and disable use the same width * height product, so the counter stays balanced;
        // SwitchOrientation swaps the two sides without changing that product.
        GridObjectCounter.Instance.Add(width * height);
    }

    public void OnDisable()
    {
        GridObjectCounter.Instance.Subtract(width * height);
    }

    public virtual void HandleSuccessfulPlace(Vector2[] toOccupy, bool reverse = false)
    {
        currentLocation = toOccupy;
        SetToCurrentLocation();
    }
    public virtual void HandleFailedPlace(Vector2[] attemptedOccupy)
    {
        
    }
    public virtual void Pickup()
    {
        
    }
    
    public virtual void Drop()
    {
        
    }

    public virtual void CleanupForDestroy()
    {
        // The cells are released before the collider bounds are passed on, and the object itself
        // is left in place.
        ReleaseCurrentLocation();
        DestructionManager.instance.UpdateBounds(GetComponent<Collider>().bounds);
    }

    public virtual GridHighlight.DisplayState GetDisplayState(GridObject selected)
    {
        //selected always shows highlights, no need to adjust it
        return (selected == this) ? GridHighlight.DisplayState.Highlight : GridHighlight.DisplayState.Invalid;
    }

    public virtual void ReleaseCurrentLocation()
    {
        // Nulling the array afterwards makes a second call do nothing.
        if (currentLocation != null)
        {
            foreach (Vector2 pos in currentLocation)
            {
                GridManager.instance.ReleaseLocation((int)pos.x, (int)pos.y);
            }
            currentLocation = null;
        }
    }
    public GridLocation[] GetGridLocation()
    {
        // While the object is carried, this returns the cells it held before pickup if oldLocation
        // was recorded, and otherwise the cells it holds now.
        if(!pickedUp || oldLocation == null)
            return GridManager.instance.GetGridLocations(currentLocation);   
        
       return GridManager.instance.GetGridLocations(oldLocation);
    }

    public virtual GridLocation[] GetHighlighted()
    {
        return GridManager.instance.GetGridLocations(currentLocation);
    }

    public virtual Vector2[] GetGridPlacement(Vector2 gridCoord)
    {
        return GridPlacementHelper.FindPlacementLocation(gridCoord, width, height, GridManager.instance);
    }

    public virtual void UpdateFromAdjaceny()
    {
        
    }


    protected void SwitchOrientation()
    {
        int temp = width;
        width = height;
        height = temp;
    }

    public Transform GetTransform()
    {
        return transform;
    }

    protected void SetToCurrentLocation()
    {
        Vector3 avg = new Vector3(0,0,0);
        // Cells with no GridLocation add nothing to the sum but still count in the divisor below.
        foreach (Vector2 pos in currentLocation)
        {
            if(GridManager.instance.GetGridLocation(pos) != null)
                avg += GridManager.instance.GetGridLocation(pos).GetObjectPlacementLocation(-0.01f);
        }
        if (currentLocation.Length > 0)
        {
            avg /= currentLocation.Length;
        }
        // While the hover is active and the target has not moved, the transform is left alone so
        // the lift is not overwritten.
        if (lastPos == avg && waitingForDrag)
        {
            return; 
        }
        transform.position = avg;
        lastPos = transform.position;
    }

    public Vector2 GetAverageGridCoord()
    {
        Vector2 pos = new Vector2();
        foreach (Vector2 v in currentLocation)
        {
            pos += v;
        }

        // currentLocation must be set and non-empty here, because the sum is divided by its
        // length.
        pos /= currentLocation.Length;
        return pos;
    }

    public bool ContainsGridLocation(Vector2 gridCoord)
    {
        foreach (Vector2 pos in currentLocation)
        {
            if (gridCoord == pos)
                return true;
        }
        return false;
    }

    public Vector3 GetDragOffset()
    {
        Vector3 offset = Vector3.zero;
        // An even span has no middle cell, so the object is shifted back half a cell. For example,
        // width 2 with a cell scale of 1 gives offset.x = -0.5. Depth uses the prefab's x scale as
        // well.
        if (width % 2 == 0)
        {
            offset.x = (GridManager.instance.gridLocationPrefab.transform.localScale.x * -0.5f);
        }

        if (height % 2 == 0)
        {
            offset.z = (GridManager.instance.gridLocationPrefab.transform.localScale.x * -0.5f);
        }

        return offset;
    }

    public void SetWaitingForDrag(bool waiting)
    {
        // A coroutine starts only when waiting turns from false to true, so repeated calls do not
        // stack; passing false ends the running loop on its next frame.
        if (waiting && !waitingForDrag)
        {
            StartCoroutine(HandleWaitingForDrag());
        }
        else if(!waiting)
        {
            waitingForDrag = false;
        }
    }

    protected System.Collections.IEnumerator HandleWaitingForDrag()
    {
        waitingForDrag = true;
        // The DragCamera on this object is switched off while it hovers and switched back on after
        // the loop ends.
        if (GetComponent<DragCamera>() != null)
        {
            GetComponent<DragCamera>().enabled = false;
        }
        while (waitingForDrag)
        {
            if (!pickedUp)
            {
                transform.position = Vector3.Lerp(transform.position, lastPos + (Vector3.up/2), Time.deltaTime * GridOptionConfig.instance.tapHoverSpeed);
            }
            yield return null;
        }

        // If the tap never became a pickup, the object drops straight back to its resting
        // position.
        if (!pickedUp)
        {
            transform.position = lastPos;
        }
        
        if (GetComponent<DragCamera>() != null)
        {
            GetComponent<DragCamera>().enabled = true;
        }
    }

    protected System.Collections.IEnumerator HandlePickedUp()
    {
        // The loop runs until pickedUp is cleared, and the base Drop does not clear it. The object
        // sits at height 0.1 over the targeted cell, shifted by the drag offset.
        pickedUp = true;
        while (pickedUp)
        {
            GridLocation targetLocation = GetTargetLocation();
            if (targetLocation != null)
            {
                Vector3 newPos = targetLocation.transform.position + GetDragOffset();
                newPos.y = 0.1f;
                transform.position = newPos;

                // The release check runs only in frames that have a target cell: no touches and
                // the left mouse button not held.
                if (Input.touches.Length == 0 && !Input.GetMouseButton(0))
                    Drop();
            }

            yield return null;
        }
    }
    protected virtual GridLocation GetTargetLocation()
    {
        return TouchManager.instance.GetGridLocation();
    }

	public virtual Vector3 GetCharacterPosition(Character character) {
        Vector3 pos = GetComponent<Collider>().bounds.center;
        // The character is set on top of the collider, raised by its own half-height plus a 0.1
        // gap.
        pos.y = GetComponent<Collider>().bounds.max.y + character.GetComponent<Collider>().bounds.extents.y + 0.1f;
        return pos;
    }
}
