/*
 * Static input helpers for grid objects: one detects a mouse press that does not land on a given
 * building, and the other tests whether any cell in a set is IAP-locked.
 */
using UnityEngine;

public class GridObjectHelper
{
    public static bool CheckCancelDragWatch(GameObject target)
    {
        if (Input.GetMouseButtonDown(0))
        {
            // This is true only on the frame of the press, when the ray hits nothing on the
            // building layer or hits a different collider.
            return !CheckRaycast(Input.mousePosition, target);
        }
        return false;
    }

    private static bool CheckRaycast(Vector2 position, GameObject target)
    {
        RaycastHit hit;
        Ray ray = Camera.main.ScreenPointToRay(position);
        if (Physics.Raycast(ray, out hit, Mathf.Infinity, TouchManager.instance.buildingLayer))
        {
            Debug.Log(hit.collider.gameObject.name);
            return (hit.collider.gameObject == target);
        }
        return false;
    }

    public static bool IsWithinIapArea(Vector2[] gridPos)
    {
        foreach (GridLocation loc in GridManager.instance.GetGridLocations(gridPos))
        {
            // Coordinates with no GridLocation are skipped.
            if (loc != null && loc.iapLocked)
                return true;
        }
        return false;
    }
}
