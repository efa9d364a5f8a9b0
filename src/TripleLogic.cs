using System.Collections.Generic;
using System.Linq;
using UnityEngine;
/// <summary>
/// Collection of tersely named static functions that determine whether or not
/// triplers are compatible or not.
/// </summary>
public class TripleLogic {
    public enum QuadSpot {
        NorthWest,
        NorthEast,
        SouthEast,
        SouthWest
    }

    /// <summary>
    /// Gets the four members of the square in which the object takes the given spot.
    /// A member is null where there is no compatible tripler.
    /// </summary>
    public static TripleGridObject[] GetSquare(TripleGridObject obj, QuadSpot spot) {
        // Member order follows the quadrant, with obj placed at its corner. The other members can
        // be null.
        TripleGridObject[] square = new TripleGridObject[4];
        switch (spot) {
            case QuadSpot.NorthWest:
                square[0] = obj;
                // The offset moves every cell on the face one step outward, to the cells across
                // that face.
                square[1] = GetSpot(obj, obj.gridLocData.eastFace, new Vector2(1, 0));
                square[2] = GetSpot(obj, obj.gridLocData.southEastCorner, new Vector2(1, -1));
                square[3] = GetSpot(obj, obj.gridLocData.southFace, new Vector2(0, -1));
                break;
            case QuadSpot.NorthEast:
                square[0] = GetSpot(obj, obj.gridLocData.westFace, new Vector2(-1, 0));
                square[1] = obj;
                square[2] = GetSpot(obj, obj.gridLocData.southFace, new Vector2(0, -1));
                square[3] = GetSpot(obj, obj.gridLocData.southWestCorner, new Vector2(-1, -1));
                break;
            case QuadSpot.SouthEast:
                square[0] = GetSpot(obj, obj.gridLocData.northWestCorner, new Vector2(-1, 1));
                square[1] = GetSpot(obj, obj.gridLocData.northFace, new Vector2(0, 1));
                square[2] = obj;
                square[3] = GetSpot(obj, obj.gridLocData.westFace, new Vector2(-1, 0));
                break;
            case QuadSpot.SouthWest:
                square[0] = GetSpot(obj, obj.gridLocData.northFace, new Vector2(0, 1));
                square[1] = GetSpot(obj, obj.gridLocData.northEastCorner, new Vector2(1, 1));
                square[2] = GetSpot(obj, obj.gridLocData.eastFace, new Vector2(1, 0));
                square[3] = obj;
                break;
        }
        return square;
    }

    /// <summary>
    /// Gets the adjacency matrix. It figures out what squares have compatible
    /// triplers and what doesn't. It returns an array of tripler that are compatible
    /// with the first.
    /// </summary>
    public static TripleGridObject[] GetAdjacentMatches(TripleGridObject obj, TripleGridObject[] alreadyChecked) {
        //check north, south, east, west. If any exist and match level and type, enqueue

        List<TripleGridObject> objects = new List<TripleGridObject>();

        // objects always begins with obj, so the result is never empty.
        if (!objects.Contains(obj)) {
            objects.Add(obj);
        }

        List<TripleGridObject> past = new List<TripleGridObject>(alreadyChecked.ToList());
        past.Add(obj);

        //north
        TripleGridObject north = GetSpot(obj, obj.gridLocData.northFace, new Vector2(0, 1));
        if (north != null && !objects.Contains(north)) {
            objects.Add(north);
        }

        //south
        TripleGridObject south = GetSpot(obj, obj.gridLocData.southFace, new Vector2(0, -1));
        if (south != null && !objects.Contains(south)) {
            objects.Add(south);
        }

        //east
        TripleGridObject east = GetSpot(obj, obj.gridLocData.eastFace, new Vector2(1, 0));
        if (east != null && !objects.Contains(east)) {
            objects.Add(east);
        }

        //west
        TripleGridObject west = GetSpot(obj, obj.gridLocData.westFace, new Vector2(-1, 0));
        if (west != null && !objects.Contains(west)) {
            objects.Add(west);
        }

        // Stops growing at four members. Results of a recursive call can still be added, so more
        // than four can come back, which the caller trims.
        for (int i = 0; i < objects.Count; i++) {
            if (objects.Count == 4) {
                break;
            }
            // Only objects missing from alreadyChecked recurse, while past grows during the loop,
            // so each call skips pieces its caller has visited. This keeps the recursion from
            // cycling.
            if (!alreadyChecked.Contains(objects[i])) {
                past.Add(objects[i]);
                TripleGridObject[] res = GetAdjacentMatches(objects[i], past.ToArray());
                if (res != null) {
                    for (int j = 0; j < res.Length; j++) {
                        if (!objects.Contains(res[j])) {
                            objects.Add(res[j]);
                        }
                    }
                }
            }
        }



        return objects.ToArray();
    }

    private static TripleGridObject GetSpot(TripleGridObject comparer, Vector2[] faceLoc, Vector2 direction) {
        GridObject[] neighbors = new GridObject[faceLoc.Length];
        for (int i = 0; i < faceLoc.Length; i++) {
            neighbors[i] = GridManager.instance.GetGridOccupier(faceLoc[i] + direction);
        }

        // A neighbour counts only if it is a compatible tripler.
        if (neighbors[0] == null) {
            return null;
        }
        if (!(neighbors[0] is TripleGridObject)) {
            return null;
        }
        if (!comparer.GetComponent<TripleHandler>().ValidEntry(
                (TripleGridObject)neighbors[0])) { return null; }

        // Every cell across the face must hold that same object. A face shared with two different
        // pieces, or only partly covered, gives null.
        for (int i = 1; i < neighbors.Length; i++) {
            if (neighbors[i] != neighbors[0]) {
                return null;
            }
        }
        return (TripleGridObject)neighbors[0];
    }



    /// <summary>
    /// Rather than check null over and over, it just calls this and if the result is false
    /// then it was null.
    /// </summary>
    public static bool ValidSquare(TripleGridObject[] gridObjects) {
        // Requires a non-null array. Any missing member makes the square invalid.
        foreach (TripleGridObject obj in gridObjects) {
            if (obj == null) { return false; }
        }
        return true;
    }

    /// <summary>
    /// Checks every side of the current object and sees if combination at that
    /// level is possible. This helps to perform the 'Guided Placement' logic.
    /// </summary>  
    public static bool CheckCombinationPotential(TripleGridObject comparer) {
        // Returns on the first compatible neighbour, checking north, south, east, then west.
        // Diagonal neighbours are not checked.
        TripleGridObject north = GetSpot(comparer, comparer.gridLocData.northFace, new Vector2(0, 1));
        if (north != null) { return true; } // something to the north and I'm not preventing it.
        TripleGridObject south = GetSpot(comparer, comparer.gridLocData.southFace, new Vector2(0, -1));
        if (south != null) { return true; } // something to the south and I'm not preventing it.
        TripleGridObject east = GetSpot(comparer, comparer.gridLocData.eastFace, new Vector2(1, 0));
        if (east != null) { return true; } // something to the east and I'm not preventing it.
        TripleGridObject west = GetSpot(comparer, comparer.gridLocData.westFace, new Vector2(-1, 0));
        if (west != null) { return true; } // something to the west and I'm not preventing it.
        return false;
    }
}
