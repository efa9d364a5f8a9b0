/*
 * Drives a building block spawned from the preview. While held, it marks the grid cell under the
 * touch invalid unless that cell belongs to the active process build. On Drop it asks that build's
 * ProcessBlockHandler for a slot and glides there, or it destroys itself. A cell counts as valid
 * only when its grid occupier is the same ProcessGridObject as the active build.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BuildBlockGridObject : MonoBehaviour, ITouchable {

	public enum BlockType {
		Plank,
		IceCrystal
	}
	public int color = 0;
	public int matIndex = -1;
	/// <summary>
	/// Set by Pickup and cleared by Drop; BuildBlockTouchHandler reads it to decide whether the
	/// block follows the pointer.
	/// </summary>
	public bool pickedUp { get; set; }
	public const float FLOAT_HEIGHT = 0.2f;

	/// <summary>
	/// Multiplies the current scale, so calling it twice compounds. The factor comes from a curve
	/// over the active build's width.
	/// </summary>
	public void ScaleForActive() {
		float currentWidth = ProcessBuildStages.activeProcessBuild.GetComponent<ProcessGridObject>().width;
		transform.localScale = transform.localScale * ProcessConfig.instance.buildBlockScaleSize.Evaluate(currentWidth);
	}

	private void Update() {
		if (pickedUp) {
			if (TouchManager.instance.GetGridLocation() != null) {
				Vector2[] placementLoc = new Vector2[1];
				placementLoc[0] = TouchManager.instance.GetGridLocation().GridCoord;
				if (!ValidPlaceLocation(placementLoc)) {
					TouchManager.instance.HandleHighlights(GridManager.instance.GetGridLocations(placementLoc), true, GridHighlight.DisplayState.Invalid, null);
				}
			}
		}
	}

	public void Pickup() {
		pickedUp = true;
	}

	/// <summary>
	/// A drop with no grid cell under the touch leaves the block where it is and only clears the
	/// flag.
	/// </summary>
	public void Drop() {
		if (pickedUp) {
			if (TouchManager.instance.GetGridLocation() != null) {
				Vector2[] placementLoc = new Vector2[1];
				placementLoc[0] = TouchManager.instance.GetGridLocation().GridCoord;
				PlaceBuildingBlock(placementLoc);
			}
		}
		pickedUp = false;
	}

	private void PlaceBuildingBlock(Vector2[] placementLoc) {
		if (ValidPlaceLocation(placementLoc)) {
			SoundManager.instance.PlaySound(SoundConfig.instance.dropBlockSounds[UnityEngine.Random.Range(0, SoundConfig.instance.dropBlockSounds.Length)], 1f);
			// Occupy returns the world position of the slot where the block should settle.
			Vector3 endPosition = GetProcessObject(placementLoc[0]).GetComponent<ProcessBlockHandler>().Occupy(this);
			StartCoroutine(MoveToTarget(endPosition));
		} else {
			// Dropping anywhere other than on the active build discards the block.
			Destroy(gameObject);
		}
	}

	private ProcessGridObject GetProcessObject(Vector2 gridCoord) {
		GridObject touchedObject = GridManager.instance.GetGridOccupier(gridCoord);
		if (touchedObject != null && touchedObject is ProcessGridObject) {
			if (ProcessBuildStages.activeProcessBuild.GetComponent<GridObject>() == touchedObject) {
				return (ProcessGridObject)touchedObject;
			}
		}
		return null;
	}

	private bool ValidPlaceLocation(Vector2[] placementLoc) {
		ProcessGridObject touchedObject = GetProcessObject(placementLoc[0]);
		return touchedObject != null;
	}

	public Transform GetTransform() {
		return transform;
	}

	private IEnumerator MoveToTarget(Vector3 target) {
		Vector3 currentSpeed = Vector3.zero;
		// SmoothDamp's smooth time is deltaTime scaled by plankDropSpeed. The loop stops within
		// 0.05, then plays a landing sound and particles at the exact target.
		while (Vector3.Distance(target, transform.position) > 0.05f) {
			transform.position = Vector3.SmoothDamp(transform.position, target, ref currentSpeed, Time.deltaTime * ProcessConfig.instance.plankDropSpeed);
			yield return null;
		}
		SoundManager.instance.PlaySoundAtLocation(SoundConfig.instance.dropBlockSounds[UnityEngine.Random.Range(0, SoundConfig.instance.dropBlockSounds.Length)], target);
    ParticleManager.instance.DropObject(target);
	}

	public void SetColor(int color) {
		this.color = color;
	}

	public void SetMaterial(int matIndex) {
		this.matIndex = matIndex;
	}
}
