/*
 * Provides the four flat cells laid over a process object on which building blocks are placed.
 * ConstructBlockLocations spawns one cell per quadrant of the process footprint. A block claims a
 * cell through Occupy, and GetBlocks or GetBlockGameObjects read the occupiers back in slot order.
 * Each frame a cell shows white while it is occupied or while the left button is held over it, and
 * grey otherwise. Cleanup removes a cell and either destroys its block or hands the block to the
 * preview manager.
 */
using UnityEngine;

public class BlockLocation : MonoBehaviour {
	public BuildBlockGridObject occupier;

	private void Awake() {
		GetComponent<MeshRenderer>().material.color = Color.grey;
	}

	/// <summary>
	/// Replacing an existing occupier destroys the old block, and only filling an empty cell counts
	/// toward the tutorial.
	/// </summary>
	public void Occupy(BuildBlockGridObject newOccupier) {
		if (occupier != null) {
			Destroy(occupier.gameObject);
		} else {
			//Update tutorial if we don't delete someone
			TutorialManager.instance.PlacedBlock();
		}
		occupier = newOccupier;
	}

	private void Update() {
		if (occupier != null || MousedOver()) {
			GetComponent<MeshRenderer>().material.color = Color.white;
		} else {
			GetComponent<MeshRenderer>().material.color = Color.grey;
		}
	}

	/// <summary>
	/// With cleanupBlocks false the occupier survives and is only removed from the preview set; the
	/// cell itself is destroyed either way.
	/// </summary>
	public void Cleanup(bool cleanupBlocks = true) {
		if (occupier != null && cleanupBlocks) {
			Destroy(occupier.gameObject);
		} else if (occupier != null) {
			PreviewManager.instance.RemoveFromPreview(occupier.gameObject);
		}
		if (gameObject != null) {
			Destroy(gameObject);
		}
	}

	public static BlockLocation[] ConstructBlockLocations(ProcessGridObject processObject) {
		BlockLocation[] newLocations = new BlockLocation[4];
		// Offsets of ±0.25 of the footprint centre each cell in one quadrant. For example, width 2
		// and prefab scale 1 give xSize 2, centres 0.5 either side and a cell width of 1, so the
		// four cells tile the footprint.
		newLocations[0] = ConstructBlockLocation(processObject, 0.25f, 0.25f);
		newLocations[1] = ConstructBlockLocation(processObject, 0.25f, -0.25f);
		newLocations[2] = ConstructBlockLocation(processObject, -0.25f, 0.25f);
		newLocations[3] = ConstructBlockLocation(processObject, -0.25f, -0.25f);
		return newLocations;
	}

	public static BlockLocation ConstructBlockLocation(ProcessGridObject processObject, float xPer, float yPer) {
		float xSize = processObject.width * GridManager.instance.gridLocationPrefab.transform.localScale.x;
		float ySize = processObject.height * GridManager.instance.gridLocationPrefab.transform.localScale.z;
		Vector3 newPosition = processObject.transform.position + (Vector3.right * xPer * xSize) + (Vector3.forward * yPer * ySize);
		// The height is fixed whatever the process object's own y is, and the third scale axis
		// below is kept thin.
		newPosition.y = 0.06f;
		GameObject newLocation = Instantiate(ProcessConfig.instance.blockLocationPrefab, newPosition, ProcessConfig.instance.blockLocationPrefab.transform.rotation);
		newLocation.transform.localScale = new Vector3(xSize * 0.5f, ySize * 0.5f, 0.01f);
		return newLocation.GetComponent<BlockLocation>();
	}

	public static BuildBlockGridObject[] GetBlocks(BlockLocation[] locations) {
		BuildBlockGridObject[] blocks = new BuildBlockGridObject[locations.Length];
		for (int i = 0; i < locations.Length; i++) {
			blocks[i] = locations[i].occupier;
		}
		return blocks;
	}

	public static GameObject[] GetBlockGameObjects(BlockLocation[] locations) {
		GameObject[] blocks = new GameObject[locations.Length];
		for (int i = 0; i < locations.Length; i++) {
			blocks[i] = locations[i].occupier.gameObject;
		}
		return blocks;
	}

	private bool MousedOver() {
		// This counts only while the left button is held. The test is strict, ignores height, and
		// checks the pointer's x and z against the collider bounds.
		if (!Input.GetMouseButton(0)) { return false; }
		Vector3 position = TouchManager.instance.GetWorldPosition();
		Bounds bounds = GetComponent<Collider>().bounds;
		return (position.x > bounds.min.x && position.x < bounds.max.x && position.z > bounds.min.z && position.z < bounds.max.z);
	}
}
