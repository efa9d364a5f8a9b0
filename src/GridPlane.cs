using UnityEngine;

public class GridPlane: MonoBehaviour {

	public void UpdatePositionAndScale () {
		var gridW = GridManager.instance.width;
		var gridH = GridManager.instance.height;

		// The built-in Unity plane is 10 units wide, so a 20×30 grid gives a scale of (2,1,3).
		transform.localScale = new Vector3(gridW / 10f, 1, gridH / 10f);

		var loc1 = GridManager.instance.GetGridLocation(new Vector2(Mathf.Ceil(gridW / 2f), Mathf.Ceil(gridH / 2f)));
		var loc2 = GridManager.instance.GetGridLocation(new Vector2(Mathf.Floor(gridW / 2f), Mathf.Floor(gridH / 2f)));

		// Averages the ceiling-middle and floor-middle cells, which coincide for odd sizes, then
		// shifts the result by half a unit.
		Vector3 centerOfOccupiedBounds = loc1.transform.position + loc2.transform.position;
		centerOfOccupiedBounds /= 2f;

		transform.position = new Vector3(centerOfOccupiedBounds.x - 0.5f, transform.position.y, centerOfOccupiedBounds.z - 0.5f);
	}

	
}
