/*
 * Finds, for a set of occupied cell coordinates, the cells on each of the four edges and the four
 * corner cells, and can list the rectangle of cells around them grown by a radius. Each face is
 * found by one scan for the largest or smallest x or y. Each corner reuses the west or east face
 * and takes its largest or smallest y.
 */
using UnityEngine;

public class GridObjectLocationData {
	public Vector2[] westFace;
	public Vector2[] eastFace;
	public Vector2[] northFace;
	public Vector2[] southFace;

	public Vector2[] northWestCorner;
	public Vector2[] northEastCorner;
	public Vector2[] southWestCorner;
	public Vector2[] southEastCorner;

	/// <summary>
	/// North and East mean larger y and x; South and West mean smaller values.
	/// </summary>
	public GridObjectLocationData(Vector2[] locData, int width, int height) {
		westFace = FindFace(Direction.West, locData, height);
		eastFace = FindFace(Direction.East, locData, height);
		northFace = FindFace(Direction.North, locData, width);
		southFace = FindFace(Direction.South, locData, width);

		northWestCorner = FindFace(Direction.North, westFace, 1);
		northEastCorner = FindFace(Direction.North, eastFace, 1);
		southWestCorner = FindFace(Direction.South, westFace, 1);
		southEastCorner = FindFace(Direction.South, eastFace, 1);
	}
	private Vector2[] FindFace(Direction dir, Vector2[] locData, int faceSize) {
		// The scan starts from the worst possible value, so the first cell always counts as
		// Better.
		float best = (dir == Direction.North || dir == Direction.East) ? float.MinValue : float.MaxValue;
		int count = 0;
		Vector2[] toReturn = new Vector2[faceSize];
		foreach (Vector2 loc in locData) {
			float newValue = DetermineValue(loc, dir);
			Result result = DetermineResult(best, newValue, dir);
			// A new extreme value restarts the face at slot zero.
			if (result == Result.Better) {
				count = 0;
				best = newValue;
				toReturn[count] = loc;
			}

			if (result == Result.Equal) {
				count++;
				// Equal cells beyond faceSize are dropped. For example, a width-3 north face keeps
				// three cells.
				if (count < toReturn.Length) {
					toReturn[count] = loc;
				}
			}
		}

		return toReturn;
	}

	private float DetermineValue(Vector2 loc, Direction dir) {
		if (dir == Direction.East || dir == Direction.West) {
			return loc.x;
		}

		return loc.y;
	}

	private Result DetermineResult(float value, float newValue, Direction dir) {
		// Values are compared with Mathf.Approximately, so float coordinates that differ only
		// slightly land on the same face.
		if (Mathf.Approximately(value, newValue)) {
			return Result.Equal;
		}

		if (dir == Direction.North || dir == Direction.East) {
			if (value < newValue) {
				return Result.Better;
			}

			return Result.Worse;
		}

		if (value > newValue) {
			return Result.Better;
		}

		return Result.Worse;
	}

	public Vector2[] GetBoxAround(int radius) {
		// Only the first entry of each corner array is read. For example, a 2x2 object at (0..1,
		// 0..1) with radius 1 gives x and y from -1 to 2, which is 16 cells.
		float minX = (northWestCorner[0].x - radius);
		float maxX = (northEastCorner[0].x + radius);
		float minY = (southWestCorner[0].y - radius);
		float maxY = (northEastCorner[0].y + radius);

		// The size is (maxX - minX + 1) * (maxY - minY + 1), which matches the inclusive loops
		// below.
		Vector2[] box = new Vector2[Mathf.FloorToInt(((maxX - minX) + 1) * ((maxY - minY) + 1))];

		int count = 0;
		for (float x = minX; x <= maxX; x++) {
			for (float y = minY; y <= maxY; y++) {
				box[count] = new Vector2(x, y);
				count++;
			}
		}

		return box;
	}
	private enum Direction {
		West = 0,
		East = 1,
		North = 2,
		South = 3
	}
	private enum Result {
		Better = 0,
		Equal = 1,
		Worse = 2
	}

}
