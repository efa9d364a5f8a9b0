/*
 * Tracks one grid cell: its coordinates, the object occupying or reserving it, and whether it sits
 * on usable ground, water or a locked zone. The grid manager calls Init to set the coordinates and
 * place the cell. Start waits for GridManager.instance, builds the tile bounds, waits one more
 * frame, then raycasts to set the ground, water and lock flags. Occupy, Release and SetReserved
 * maintain the occupier and reserver fields that IsOccupied combines. GetTripleScore then rates a
 * free cell by its matching neighbours.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;


/// <summary>
/// A unit of location on the grid which contains details of the object at the location
/// </summary>
public class GridLocation : MonoBehaviour, IComparable<GridLocation> {
	public GridObject Occupier {
		get {return occupier;}
	}

	public int X {
		get {return x;}
	}
	public int Y {
		get {return y;}
	}
	public Vector2 GridCoord {
		get {return new Vector2 (X, Y);}
	}


	/// <summary>
	/// Set from outside this class. It blocks IsAvailable and also cancels the reserver exemption
	/// in IsOccupied.
	/// </summary>
	public bool propOccupied {get; set;}

	public bool iapLocked {get; set;}

	public bool isWater {get; private set;}
		
    public enum Type {
		Grass, Building, Road, Water
	}

	// Availablility/occupation info
	bool available;
	GridObject occupier;
	GridObject reserver;

	// Location traits
	int x;
	int y;

	float timeInState;

	// Granular data
	GridTypeDataChoice gridTypeChoice;

    // Bounds of the tile for collision checks
    Bounds bounds;

	// Use this for initialization
	IEnumerator Start () {
		// Wait until the Grid Manager is initialized before checking adjacent data
		while (GridManager.instance == null) {
			yield return null;
		}

        // The bounds are sized by localScale, so the tile footprint equals its scale. Until this
        // line runs, GetBounds returns a zero-size default.
        bounds = new Bounds(transform.position, transform.localScale);

        yield return null;
        CheckOverValidGround();
        // A tile under a locked zone is marked iapLocked, which IsAvailable reads on top of the
        // ground check.
        CheckOverIAP();
	}


	public void Init (int x, int y, GridManager manager) {
		this.x = x;
		this.y = y;
		// Grid Y maps to world Z. For example, with gridDiameter 2, cell (3,1) lands at (6,0,2)
		// plus the manager's position.
		transform.position = new Vector3 (x * manager.gridDiameter, 0, y * manager.gridDiameter) + manager.transform.position;
		transform.parent = manager.transform;
	}

	public void Occupy(GridObject gridObject) {
		occupier = gridObject;
		// Occupy also sets the reserver, so the occupying object is exempt when it passes itself
		// to IsOccupied. Release clears only the occupier, so the reservation stays.
		reserver = gridObject;
		// Alert highlight to be occupied
		GetComponent<GridLocationHighlight>().Occupy(occupier);
	}

	public void Release () {
		occupier = null;
		GetComponent<GridLocationHighlight>().Occupy(occupier);
	}

	public void UpdateAdjacent () {
		GridLocation[] adjacent = GridManager.instance.GetAdjacent(this);
		foreach (GridLocation currGridLoc in adjacent) {
			// If we aren't an edge and have an occupier, update them
			if (currGridLoc != null && currGridLoc.IsOccupied()) {
				// Null entries are cells past the grid edge, so they are skipped.
				currGridLoc.Occupier.UpdateFromAdjaceny();
			}
		}
	}

	public Vector3 GetObjectPlacementLocation(float yOffset = 0f) {
		Vector3 loc = transform.position;
		// Raises the point to the top face of the grid collider (half its height), plus a 0.01
		// lift and the caller's offset.
		loc.y += GridManager.instance.gridCollider.bounds.extents.y + 0.01f + yOffset;
		return loc;
	}

	// Comparer for building order
	public int CompareTo(GridLocation other) {
		// Orders cells by x+y in descending order. For example, this (1,1) against other (2,3)
		// returns 1, so (2,3) sorts first.
		if (other.GridCoord == GridCoord) {
			return 0;
		} else if ((other.GridCoord.x + other.GridCoord.y > GridCoord.x + GridCoord.y)) {
			return 1;
		} else {
			return -1;
		}
	}

	/// <summary>
	/// Counts neighbours, corners included, whose occupier has a TripleHandler of the same type and
	/// level; a free cell with two such neighbours scores 2. An occupied or unavailable cell gets
	/// -100, so it ranks below any free one.
	/// </summary>
	public int GetTripleScore(TripleHandler.Type type, int level) {
		int score = 0;
		if (!IsOccupied() && IsAvailable()) {
			foreach (GridLocation currGridLoc in GridManager.instance.GetAdjacentWithCorners(this)) {
				if (currGridLoc != null && currGridLoc.IsOccupied()) {
					TripleHandler tripleHandler = currGridLoc.occupier.GetComponent<TripleHandler>();
					if (tripleHandler != null && tripleHandler.type == type && tripleHandler.level == level) {
						score++;
					}
				}
			}
		} else {
			score -= 100;
		}
		return score;
	}

	public bool IsOccupied (GridObject checking = null) {
		// A caller passing the object that reserved this cell sees it as free, unless a prop or
		// IAP lock applies. The default null argument never matches, because reserver must be
		// non-null.
		if (reserver != null && reserver == checking && !propOccupied && !iapLocked) {
			return false;
		} else {
			return occupier != null;
		}
	}

	public bool IsAvailable() {
		if (propOccupied || iapLocked || isWater) {
			return false;
		} else {
			return available;
		}
	}

	/// <summary>
	/// On water the ground flag is ignored, and characters may enter unless a prop or IAP lock
	/// applies.
	/// </summary>
	public bool IsAvailableForCharacter() {
		if (isWater) {
			return !propOccupied && !iapLocked;
		} else {
			return IsAvailable();
		}
	}

	public void SetReserved(GridObject newReserver) {
		reserver = newReserver;
	}

	public void CheckOverValidGround () {
		// Every ray starts 1 unit above the top of the bounds and points down: four corners plus
		// the center.
		available = false;
		Bounds b = bounds;
		Ray topRight = new Ray (new Vector3(b.max.x, b.max.y + 1f, b.max.z), Vector3.down);
		Ray bottomLeft = new Ray (new Vector3(b.min.x, b.max.y + 1f, b.min.z), Vector3.down);
		Ray bottomRight = new Ray (new Vector3(b.max.x, b.max.y + 1f, b.min.z), Vector3.down);
		Ray topLeft = new Ray (new Vector3(b.min.x, b.max.y + 1f, b.max.z), Vector3.down);
		Ray center = new Ray (new Vector3(b.center.x, b.max.y + 1f, b.center.z), Vector3.down);

		RaycastHit hit;
		// Invalidate negative land
		if (Physics.Raycast(center, out hit, Mathf.Infinity, GridLocationConfig.instance.invalidGroundCollisionLayer)) {
			// A hit on the invalid layer ends the check early, leaving the cell unavailable and
			// skipping both the highlight and water detection.
			return;
		}
		
        // Check that our ray hits our ground quad
		if (Physics.Raycast(topRight, out hit, Mathf.Infinity, GridLocationConfig.instance.groundCollisionLayer) &&
			Physics.Raycast(bottomLeft, out hit, Mathf.Infinity, GridLocationConfig.instance.groundCollisionLayer) &&
			Physics.Raycast(bottomRight, out hit, Mathf.Infinity, GridLocationConfig.instance.groundCollisionLayer) &&
			Physics.Raycast(topLeft, out hit, Mathf.Infinity, GridLocationConfig.instance.groundCollisionLayer) &&
	        Physics.Raycast(center, out hit, Mathf.Infinity, GridLocationConfig.instance.groundCollisionLayer))
		{
            available = true;
        }

		if (available) {
			GetComponent<GridLocationHighlight>().SetAvailable();
		}

		// Water is detected by the top-right ray alone, through a collider on the layer named
		// "River". Nothing here resets isWater to false.
		if (Physics.Raycast (topRight, out hit, Mathf.Infinity, GridLocationConfig.instance.collidableGroundLayers) && (hit.collider.gameObject.layer == LayerMask.NameToLayer ("River"))) {
			isWater = true;
		}
	} 

	public void CheckOverIAP() {
		Ray center = new Ray (new Vector3(bounds.center.x, bounds.max.y + 1f, bounds.center.z), Vector3.down);
		RaycastHit hit;
		// The cell locks only when its center lies over a zone whose parent PropGridOccupier is
		// unpurchased. Nothing here clears iapLocked.
		if (Physics.Raycast(center, out hit, Mathf.Infinity, GridLocationConfig.instance.iapZones) &&
			!hit.transform.GetComponentInParent<PropGridOccupier>().isPurchased)
		{
			iapLocked = true;
		}
	} 

    /// Gets the bounds of the tile.
    public Bounds GetBounds () {
        return bounds;
    }

}
