/*
 * Holds one unlockable level area. It counts as open if flagged at start or after Unlock. Unlock
 * moves the area onto the "PlayerArea" layer, destroys its boundary objects and adds its collider
 * bounds to the camera regions in TerrainManager. The pathfinding graph and the grid cells are
 * refreshed one frame later by coroutines, because Object.Destroy only takes effect at the end of
 * the current frame.
 */
using System.Collections;
using UnityEngine;

public class LevelReward : MonoBehaviour
{
	public GameObject[] boundariesToDestroy;

	public bool unlockedAtStart;

	public float cameraBoundsMod;

	private bool unlocked;

	public Material mapMaterialSparkle;

    private void OnEnable()
    {
        bool setMat = false;

        // Only the OSX editor, or an iOS device reporting more than 1024 MB of system memory, gets
        // the sparkle material; elsewhere the renderer keeps its existing material.
        if (Application.platform == RuntimePlatform.OSXEditor)
        {
            setMat = true;
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (SystemInfo.systemMemorySize > 1024)
            {
                setMat = true;
            }
        }

        if (setMat)
        {
            GetComponent<Renderer>().material = mapMaterialSparkle;
        }
    }

    public bool IsUnlocked()
	{
		return unlockedAtStart || unlocked;
	}

	public void Unlock()
	{
		unlocked = true;
		base.gameObject.layer = LayerMask.NameToLayer("PlayerArea");
		foreach (GameObject boundary in boundariesToDestroy)
		{
			// The boundary's bounds are read before Destroy, since the object is gone by the time
			// the coroutine rescans the graph.
			StartCoroutine(UpdateBoundsAfterDelay(boundary.GetComponent<Collider>().bounds));
			Object.Destroy(boundary);
		}
		// The area's own collider bounds, grown by cameraBoundsMod, become one more region the
		// camera may move into.
		TerrainManager.instance.AddCameraConstraint(GetComponent<Collider>(), cameraBoundsMod);
		StartCoroutine(UpdateGridAfterDelay());
	}

	private IEnumerator UpdateGridAfterDelay()
	{
		yield return null;
		UpdateGridAvailability();
	}

    private IEnumerator UpdateBoundsAfterDelay(Bounds bounds)
    {
        yield return null;
        AstarPath.active.UpdateGraphs(bounds);
    }

	private void UpdateGridAvailability()
	{
		Bounds bounds = GetComponentInChildren<Collider>().bounds;
		GridLocation[,] grid = GridManager.instance.grid;
		int width = grid.GetLength(0);
		int height = grid.GetLength(1);
		for (int i = 0; i < width; i++)
		{
			for (int j = 0; j < height; j++)
			{
				GridLocation gridLocation = grid[i, j];
				// A cell is rechecked when it lies within 0.2 units of the area's bounds; cells
				// inside the bounds have distance zero.
				if (Vector3.Distance(gridLocation.transform.position, bounds.ClosestPoint(gridLocation.transform.position)) < 0.2f)
				{
					gridLocation.CheckOverValidGround();
				}
			}
		}
	}
}
