/*
 * Singleton holding the regions the camera may move within and the ordered list of level rewards.
 * UnlockNextLevel unlocks the first reward in list order that is still locked, and that reward
 * adds its area to cameraConstraints. ConstrainedMoveCamera then keeps camera targets inside those
 * regions on the X-Z plane. The instance is set in Awake and cleared in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;

public class TerrainManager : MonoBehaviour
{

    public static TerrainManager instance;

    public List<Bounds> cameraConstraints;

    public LayerMask invalidLayer;

    public List<LevelReward> rewards;

    private void Awake()
    {
        instance = this;
    }

    private void OnDestroy()
    {
        instance = null;
    }

    public void UnlockNextLevel()
    {
        foreach (LevelReward reward in rewards)
        {
            if (!reward.IsUnlocked())
            {
                reward.Unlock();
                break;
            }
        }
    }

    /// <summary>
    /// With no regions, or a point inside any region on X and Z, the point returns unchanged.
    /// Otherwise X and Z are clamped into the nearest region and Y is kept. For example, a region
    /// spanning 0..10 on both axes turns (15, 2, -3) into (10, 2, 0).
    /// </summary>
    public Vector3 ConstrainedMoveCamera(Vector3 endLoc)
    {
        if (cameraConstraints.Count == 0)
        {
            return endLoc;
        }
        Vector3 result = endLoc;
        bool insideArea = false;
        float nearestDistance = float.MaxValue;
        Bounds nearestArea = new Bounds();
        foreach (Bounds cameraConstraint in cameraConstraints)
        {
            if (WithinBounds(cameraConstraint, result))
            {
                insideArea = true;
                // Stopping here skips the nearest-region search, which only matters when the point
                // lies outside every region.
                break;
            }
            // Nearness uses the full 3D distance to the bounds, Y included, though the clamp uses
            // only X and Z.
            float distance = Distance(cameraConstraint, result);
            if (distance < nearestDistance)
            {
                nearestDistance = distance;
                nearestArea = cameraConstraint;
            }
        }
        if (!insideArea)
        {
            result.x = Mathf.Clamp(result.x, nearestArea.min.x, nearestArea.max.x);
            result.z = Mathf.Clamp(result.z, nearestArea.min.z, nearestArea.max.z);
        }
        return result;
    }

    private bool WithinBounds(Bounds b, Vector3 pos)
    {
        return pos.x >= b.min.x && pos.x <= b.max.x && pos.z >= b.min.z && pos.z <= b.max.z;
    }

    private float Distance(Bounds b, Vector3 pos)
    {
        return Vector3.Distance(b.ClosestPoint(pos), pos);
    }

    public void AddCameraConstraint(Collider col, float boundsMod)
    {
        Bounds area = col.bounds;
        // Expand adds boundsMod to the size on each axis, so each side moves out by half; a
        // boundsMod of 4 widens every side by 2.
        area.Expand(Vector3.one * boundsMod);
        cameraConstraints.Add(area);
    }
}
