/*
 * Static placement math. It computes the width by height block of cells centred on a grid
 * coordinate and pushes that block inside the grid. It also gives the rounded centre and a sorted
 * copy of an object's cells.
 */
using System;
using UnityEngine;

public class GridPlacementHelper
{

    public static Vector2[] FindPlacementLocation(Vector2 gridLocation, int width, int height, GridManager gridManager)
    {
        Vector2[] locations = new Vector2[width * height];

        // Each range is half-open, [min, max). For x = 5 and width 3: ceil(3.5)=4 and ceil(6.5)=7,
        // giving cells 4, 5, 6. For width 2: ceil(4)=4 and ceil(6)=6, giving cells 4 and 5.
        int xMin = Mathf.CeilToInt(gridLocation.x - (width / 2f));
        int xMax = Mathf.CeilToInt(gridLocation.x + (width/ 2f));
        int yMin = Mathf.CeilToInt(gridLocation.y - (height / 2f));
        int yMax = Mathf.CeilToInt(gridLocation.y + (height / 2f));


        // A range that crosses zero is slid inward, which keeps its size.
        if(xMin < 0)
        {
            xMax += -xMin;
            xMin = 0;
        }

        if(yMin < 0)
        {
            yMax += -yMin;
            yMin = 0;
        }

        // The grid width is the exclusive upper bound, and a range past it is slid back by the
        // overshoot.
        if(xMax > gridManager.width)
        {
            xMin -= xMax - gridManager.width;
            xMax = gridManager.width;
        }

        if(yMax > gridManager.height)
        {
            yMin -= yMax - gridManager.height;
            yMax = gridManager.height;
        }


        int count = 0;
        // Cells are filled x outer and y inner, so the array is ordered by column.
        for (int x = xMin; x < xMax; x++)
        {
            for (int y = yMin; y < yMax; y++)
            {
                locations[count] = new Vector2(x, y);
                count++;
            }
        }

        return locations;
    }

    public static Vector2 GetOldCenter(GridObject gridObject)
    {
        Vector2 center = Vector2.zero;
        foreach (GridLocation gl in gridObject.GetGridLocation())
        {
            center += gl.GridCoord;
        }

        center = center / gridObject.GetGridLocation().Length;
        // The average coordinate is rounded up on each axis, so 2.5 becomes 3.
        return new Vector2(Mathf.CeilToInt(center.x), Mathf.CeilToInt(center.y));
    }

    public static GridLocation[] GetOrderedLocation(GridObject gridObject)
    {
        GridLocation[] gridLocs = new GridLocation[gridObject.GetGridLocation().Length];
        Array.Copy(gridObject.GetGridLocation(), gridLocs, gridLocs.Length);
        // Array.Sort uses GridLocation's own comparison and throws InvalidOperationException if
        // GridLocation does not implement IComparable.
        Array.Sort(gridLocs);
        return gridLocs;
    }
}
