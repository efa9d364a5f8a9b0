/*
 * Waits until the grid manager exists, then one frame more, and then claims the grid cells under
 * this object's collider for its GridObject. If resize is set, the object's width and height are
 * first set to the span between the cells under the two bounds corners.
 */
using UnityEngine;
using System.Collections;


[RequireComponent(typeof(GridObject))]
public class GridObjectAutoPlace : MonoBehaviour {
	public bool resize;

	private IEnumerator Start() {
		while (GridManager.instance == null)
			yield return null;

		yield return null;
		AttachToGrid(GetComponent<GridObject>(), GridManager.instance);
	}

	private void AttachToGrid(GridObject gridObj, GridManager grid) {
		Bounds bounds = GetComponent<Collider>().bounds;
		GridLocation maxLocation = grid.GetGridLocationAtWorldPoint(bounds.max);
		GridLocation minLocation = grid.GetGridLocationAtWorldPoint(bounds.min);

		// If either bounds corner falls off the grid, the object is logged and left unplaced.
		if (maxLocation == null || minLocation == null) {
			Debug.LogError("tried to attach: " + gameObject.name + " when outside grid");
			return;
		}

		if (resize) {
			ResizeToObjectFootprint(gridObj, maxLocation, minLocation);
		}

		Vector2[] cells = new Vector2[gridObj.height * gridObj.width];
		int count = 0;
		// Cells start at the smaller corner coordinate and run for width by height, x outer and y
		// inner. For example, corner (3,5) with width 2 and height 1 gives (3,5) and (4,5).
		for (int x = Mathf.Min(maxLocation.X, minLocation.X); x < Mathf.Min(maxLocation.X, minLocation.X) + gridObj.width; x++) {
			for (int y = Mathf.Min(maxLocation.Y, minLocation.Y); y < Mathf.Min(maxLocation.Y, minLocation.Y) + gridObj.height; y++) {
				cells[count] = new Vector2(x, y);
				count++;
			}
		}

		// The final argument is passed as false, the same as the default reverse value of
		// HandleSuccessfulPlace.
		grid.AttemptPlaceGridObject(gridObj, cells, false);
	}


	public void ResizeToObjectFootprint(GridObject gridObj, GridLocation max, GridLocation min) {
		gridObj.height = Mathf.Abs(max.Y - min.Y) + 1;
		gridObj.width = Mathf.Abs(max.X - min.X) + 1;
	}

}
