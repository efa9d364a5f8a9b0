using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shows a highlight on each attach point of the current stage and cancels the build in progress.
/// </summary>
public class ProcessManager : MonoBehaviour {

	public static ProcessManager instance;

	/// <summary>
	/// Attach point to the highlight shown on it.
	/// </summary>
	private Dictionary<GameObject, GameObject> highlights = new Dictionary<GameObject, GameObject>();

	void Awake () {
		instance = this;
	}

	void OnDestroy () {
		if (instance == this) {
			instance = null;
		}
	}

	#region highlights
	/// <summary>
	/// Replaces the shown highlights with one on each point.
	/// </summary>
	public void DisplayPreviewHighlights (GameObject[] points, GameObject highlightPrefab) {
		CleanupAllDecorationPoints(false);
		foreach (GameObject point in points) {
			if (point == null || highlights.ContainsKey(point)) {
				continue;
			}
			GameObject highlight = Instantiate(highlightPrefab, point.transform.position, highlightPrefab.transform.rotation);
			highlight.transform.SetParent(point.transform);
			highlights.Add(point, highlight);
		}
	}

	/// <summary>
	/// The selected point's highlight pulses; null stops every pulse.
	/// </summary>
	public void SelectHighlight (GameObject point) {
		foreach (KeyValuePair<GameObject, GameObject> pair in highlights) {
			Pulse pulse = pair.Value.GetComponent<Pulse>();
			if (pulse == null) {
				continue;
			}
			if (pair.Key == point) {
				pulse.StartPulse();
			} else {
				pulse.StopPulse();
			}
		}
	}

	public void SilenceAttachPoint (GameObject point) {
		SetHighlightShown(point, false);
	}

	public void ReactivateAttachPoint (GameObject point) {
		SetHighlightShown(point, true);
	}

	/// <summary>
	/// Removes every highlight; with destroyPoints the points themselves go too, once their stage
	/// no longer needs them.
	/// </summary>
	public void CleanupAllDecorationPoints (bool destroyPoints) {
		foreach (KeyValuePair<GameObject, GameObject> pair in highlights) {
			Destroy(pair.Value);
			if (destroyPoints && pair.Key != null) {
				Destroy(pair.Key);
			}
		}
		highlights.Clear();
	}

	private void SetHighlightShown (GameObject point, bool shown) {
		if (point != null && highlights.ContainsKey(point) && highlights[point] != null) {
			highlights[point].SetActive(shown);
		}
	}
	#endregion

	/// <summary>
	/// Stops the active build and removes its building, freeing its cells; the preview, block
	/// preview and highlights close with it.
	/// </summary>
	public void CancelCurrentBuild () {
		ProcessBuildStages build = ProcessBuildStages.activeProcessBuild;
		ProcessBuildStages.activeProcessBuild = null;
		CleanupAllDecorationPoints(false);
		PreviewManager.instance.TurnOff();
		BlockPreviewManager.instance.EndBlockPreview();
		DialogueManager.instance.StopDialogue(DialogueManager.Type.DragIdle);

		ProcessGridObject gridObject = build.GetComponent<ProcessGridObject>();
		Vector2[] cells = System.Array.ConvertAll(gridObject.GetGridLocation(), location => location.GridCoord);
		gridObject.ReleaseCurrentLocation();
		GridPathfindingData.UpdatePathfinding(cells);
		Destroy(build.gameObject);
	}
}
