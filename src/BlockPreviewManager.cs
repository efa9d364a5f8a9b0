/*
 * Replays the blocks from a finished set in a separate preview camera. Setup copies the main
 * camera's rotation and field of view, moves each block by the same offset into that camera's
 * space, strips its grid behaviour, and starts a coroutine that glides and scales it into a
 * formation around the blocks' average position. finishedSetup turns true when the moving counter
 * falls back to zero. AttemptBlockPlace later sends one block toward a target and destroys it on
 * arrival, and finishedBlockReveal stays false while that runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BlockPreviewManager : MonoBehaviour {

	public static BlockPreviewManager instance;

	public GameObject[] blocks;
	public Camera cam;
	/// <summary>
	/// Number of MoveToPosition coroutines still running.
	/// </summary>
	private int moving = 0;
	public float blockMoveSpeed = 2;
	public float blockSizeChange = 2;
	public bool finishedSetup { get; private set; }
	public bool finishedBlockReveal { get; private set;}

	private void Awake() {
		instance = this;
	}

	private void OnDestroy() {
		instance = null;
	}

	public void Setup(GameObject[] newBlocks) {
		SoundManager.instance.PlaySound(SoundConfig.instance.crystalsPlacedAllSound, 1f);
		Cleanup();
		cam.gameObject.SetActive(true);
		cam.transform.rotation = Camera.main.transform.rotation;
		cam.fieldOfView = Camera.main.fieldOfView;
		blocks = newBlocks;
		moving = 0;
		finishedSetup = false;
		finishedBlockReveal = true;
		foreach (var block in blocks) {
			Destroy(block.GetComponent<BuildBlockGridObject>());
			// Keeps each block's offset from the main camera, so the set looks the same through
			// the preview camera.
			block.transform.position = cam.transform.position + (block.transform.position - Camera.main.transform.position);
		}
		Vector3 average = FindAverage();
		for (int i = 0; i < blocks.Length; i++) {
			StartCoroutine(MoveToPosition(blocks[i], FindPosition(i, average)));
		}
	}

	private IEnumerator MoveToPosition(GameObject block, Vector3 targetPos) {
		moving++;
		float targetScale = ProcessBuildStages.activeProcessBuild.constructionSize;
		// Runs until both the position (within 0.2) and the uniform scale (within 0.05 of
		// constructionSize) settle. Lerp by deltaTime times the speed eases the block in and slows
		// it near the target.
		while (Vector3.Distance(block.transform.position, targetPos) > 0.2f || Mathf.Abs(block.transform.localScale.x - targetScale) > 0.05f) {
			block.transform.localScale = Vector3.Lerp(block.transform.localScale, Vector3.one * targetScale, Time.deltaTime * blockSizeChange);
			block.transform.position = Vector3.Lerp(block.transform.position, targetPos, Time.deltaTime * blockMoveSpeed);
			yield return null;
		}
		moving--;
		if (moving == 0) {
			finishedSetup = true;
		}
		Debug.Log("Finished block move.  moves left: " + moving);
	}

	private Vector3 FindPosition(int blockNum, Vector3 average) {
		// constructionOffsets is indexed by block slot and rotated by the camera, so the offsets
		// are in camera space around the average.
		return average + cam.transform.rotation * ProcessBuildStages.activeProcessBuild.constructionOffsets[blockNum];
	}

	private Vector3 FindAverage() {
		Vector3 average = Vector3.zero;
		foreach (var block in blocks) {
			average += block.transform.position;
		}
		average = average / blocks.Length;
		return average;
	}

	private void Cleanup() {
		if (blocks != null) {
			foreach (var block in blocks) {
				Destroy(block);
			}
		}
		blocks = null;
	}

	public void EndBlockPreview() {
		Cleanup();
		cam.gameObject.SetActive(false);
	}

	public bool CheckCanBlockPlace(int index) {
		if (index == -1) {
			return false;
		}
		// A destroyed block compares equal to null in Unity, so a slot already consumed by
		// MoveToPlace can't place again; -1 means no slot.
		return blocks[index] != null;
	}

	public void AttemptBlockPlace(Vector3 targetPos, int index) {
		Vector3 blockPos = cam.transform.position + (targetPos - Camera.main.transform.position);
		if (blocks[index] != null) {
			StartCoroutine(MoveToPlace(blockPos, index));
		}
	}

	private IEnumerator MoveToPlace(Vector3 targetPos, int index) {
		finishedBlockReveal = false;
		GameObject block = blocks[index];
		// The null check ends the move early if Cleanup destroyed the block in the meantime.
		while (block != null && Vector3.Distance(block.transform.position, targetPos) > 0.25f) {
			block.transform.position = Vector3.Lerp(block.transform.position, targetPos, Time.deltaTime * blockMoveSpeed);
			yield return null;
		}
		SoundManager.instance.PlaySound(SoundConfig.instance.consumeCrystalSounds[UnityEngine.Random.Range(0, SoundConfig.instance.consumeCrystalSounds.Length)], 1f);
		Destroy(block);
		finishedBlockReveal = true;
	}
}
