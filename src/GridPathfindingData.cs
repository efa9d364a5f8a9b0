/*
 * Asks the active pathfinding graph to rescan the bounds of each given coordinate that resolves to
 * a cell.
 */
using UnityEngine;

public class GridPathfindingData {

	public static void UpdatePathfinding(Vector2[] locations) {
		foreach (GridLocation currGridLocation in GridManager.instance.GetGridLocations(locations)) {
			if (currGridLocation != null) {
				AstarPath.active.UpdateGraphs(currGridLocation.GetBounds());
			}
		}
	}
		
}
