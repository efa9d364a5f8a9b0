// Stand-in for AstarPath of the A* Pathfinding Project (not available here): the scene's one pathfinding object,
// reached through `active`. It keeps the areas it was told to update; there is no graph to rescan, since
// Pathfinding.AIPath goes straight to its target.
using System.Collections.Generic;
using UnityEngine;

public class AstarPath : MonoBehaviour
{
    public static AstarPath active;

    public readonly List<Bounds> updatedAreas = new List<Bounds>();

    void Awake()
    {
        active = this;
    }

    void OnDestroy()
    {
        if (active == this)
        {
            active = null;
        }
    }

    public void UpdateGraphs(Bounds bounds)
    {
        updatedAreas.Add(bounds);
    }
}
