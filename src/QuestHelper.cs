using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Grid look-ups for quests: where a request can stand, where its hero waits, how its outline looks and
/// whether its cells hold what was asked.
/// </summary>
public static class QuestHelper
{
    /// <summary>
    /// The free square of square x square cells inside the grid that the camera sees, nearest the middle
    /// of the view; an unseen one only when none is seen, and null when none is free.
    /// </summary>
    public static GridLocation[] FindIdealLocation(int square)
    {
        GridLocation[] best = null;
        bool bestSeen = false;
        float bestDistance = float.MaxValue;
        Vector3 viewCenter = TouchManager.instance.GetCameraCenterPoint();
        for (int x = 0; x + square <= GridManager.instance.width; x++)
        {
            for (int y = 0; y + square <= GridManager.instance.height; y++)
            {
                GridLocation[] locations = GetGridLocFromCorner(GridManager.instance.GetGridLocation(x, y), square);
                if (!AllFree(locations))
                {
                    continue;
                }
                Vector3 center = GetCenter(locations);
                bool seen = CameraHelper.CanSeeQuick(center, MainCameraController.instance.cam);
                float distance = Vector3.Distance(center, viewCenter);
                if ((seen && !bestSeen) || (seen == bestSeen && distance < bestDistance))
                {
                    best = locations;
                    bestSeen = seen;
                    bestDistance = distance;
                }
            }
        }
        return best;
    }

    /// <summary>
    /// True when every one of the cells is held by the object, so a footprint that covers them only in part
    /// does not count.
    /// </summary>
    public static bool CheckOverlaps(GridObject gridObject, GridLocation[] gridLocations)
    {
        if (gridObject == null)
        {
            return false;
        }
        foreach (GridLocation location in gridLocations)
        {
            if (location.Occupier != gridObject)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// A look-only copy of the asked object standing on the cells in the quest colour: no script, collider
    /// or body is kept, so it is neither touched, saved nor counted.
    /// </summary>
    public static GameObject CreateOutline(GameObject prefab, GridLocation[] gridLocations)
    {
        GameObject outline = Object.Instantiate(prefab, GetCenter(gridLocations), prefab.transform.rotation);
        if (outline.GetComponent<ProcessBuildStages>() != null)
        {
            outline.GetComponent<ProcessBuildStages>().SetupForDisplay();
        }
        foreach (Component part in outline.GetComponentsInChildren<Component>())
        {
            if (part is MonoBehaviour || part is Collider || part is Rigidbody)
            {
                Object.Destroy(part);
            }
        }
        foreach (Renderer renderer in outline.GetComponentsInChildren<Renderer>())
        {
            renderer.material = GridLocationConfig.instance.questHighlightMaterial;
        }
        return outline;
    }

    /// <summary>
    /// The middle of one of the rows of cells beside the square, where the hero waits: one on ground a
    /// character may stand on first, then one the camera sees, then the one nearest the camera.
    /// </summary>
    public static Vector3 FindVisibleHeroAttach(GridLocation[] gridLocations)
    {
        Vector3 center = GetCenter(gridLocations);
        Camera cam = MainCameraController.instance.cam;
        // Half the square's side plus half a cell.
        float reach = (Mathf.Sqrt(gridLocations.Length) + 1f) * 0.5f * GridManager.instance.gridDiameter;
        Vector3 best = center;
        int bestRank = -1;
        float bestDistance = float.MaxValue;
        foreach (Vector3 direction in new Vector3[] { Vector3.back, -Vector3.right, Vector3.right, Vector3.forward })
        {
            Vector3 point = center + direction * reach;
            GridLocation ground = GridManager.instance.GetGridLocationAtWorldPoint(point);
            int rank = ((ground != null && ground.IsAvailableForCharacter()) ? 2 : 0) + (CameraHelper.CanSeeQuick(point, cam) ? 1 : 0);
            float distance = Vector3.Distance(point, cam.transform.position);
            if (rank > bestRank || (rank == bestRank && distance < bestDistance))
            {
                best = point;
                bestRank = rank;
                bestDistance = distance;
            }
        }
        return best;
    }

    /// <summary>
    /// True when an object saved under requestId stands wholly inside the diameter x diameter square whose
    /// first cell is its south-west corner (as FindIdealLocation gives it).
    /// </summary>
    public static bool CheckFilled(GridLocation[] gridLocations, int diameter, string requestId)
    {
        GridLocation corner = gridLocations[0];
        foreach (GridLocation location in gridLocations)
        {
            GridObject occupier = location.Occupier;
            SaveableObject saveable = (occupier != null) ? occupier.GetComponentInChildren<SaveableObject>() : null;
            if (saveable != null && saveable.saveId == requestId && Inside(occupier.GetGridLocation(), corner, diameter))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The cells of the size x size square that grows from the corner toward +x and +y, leaving out those
    /// past the grid's edge.
    /// </summary>
    public static GridLocation[] GetGridLocFromCorner(GridLocation corner, int size)
    {
        List<GridLocation> locations = new List<GridLocation>();
        for (int x = 0; x < size; x++)
        {
            for (int y = 0; y < size; y++)
            {
                GridLocation location = GridManager.instance.GetGridLocation(corner.X + x, corner.Y + y);
                if (location != null)
                {
                    locations.Add(location);
                }
            }
        }
        return locations.ToArray();
    }

    private static bool AllFree(GridLocation[] locations)
    {
        foreach (GridLocation location in locations)
        {
            if (location.IsOccupied() || !location.IsAvailable())
            {
                return false;
            }
        }
        return true;
    }

    private static bool Inside(GridLocation[] held, GridLocation corner, int diameter)
    {
        foreach (GridLocation location in held)
        {
            if (location == null || location.X < corner.X || location.Y < corner.Y || location.X >= corner.X + diameter || location.Y >= corner.Y + diameter)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Where an object on these cells stands, as GridObject places it.
    /// </summary>
    private static Vector3 GetCenter(GridLocation[] locations)
    {
        Vector3 sum = Vector3.zero;
        foreach (GridLocation location in locations)
        {
            sum += location.GetObjectPlacementLocation();
        }
        return sum / locations.Length;
    }
}
