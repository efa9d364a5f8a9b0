/*
 * Handles the build stage where decorations are placed onto attach points. SetupChoice adjusts the
 * points by the structure choices, targets a default point, shows highlights and the prefab
 * preview, and starts a watcher that finishes the stage once every point is filled. Placements are
 * recorded in decorationMap by location index; GetDecorationIndexes returns them and
 * ApplyMaterialsToDecorations recolors and animates them. LoadValues(List) rebuilds decorations
 * from saved XmlDecoration entries, then destroys every entry in decorationPrefabs and
 * decorationPoints.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;


public class ProcessDecorationBuildStage : ProcessBuildStage {
	public GameObject[] decorationPoints;
	public GameObject[] decorationPrefabs;
	public GameObject targetedDecorationPoint;
	public DecorationPointCull[] destructionLogic;
	/// <summary>
	/// Holds one entry per location index, so a new placement at an occupied index replaces the
	/// earlier entry.
	/// </summary>
	private Dictionary<int, DecorationIndex> decorationMap = new Dictionary<int, DecorationIndex>();
	public bool overrideScale;
	public float scaleToUse = 1.0f;

	/// <summary>
	/// Culls run first so the default target and the highlights use the adjusted point list.
	/// </summary>
	public override void SetupChoice () {
		foreach (DecorationPointCull cull in destructionLogic) {
			cull.HandleCull(this);
		}
		if (targetedDecorationPoint == null && decorationPoints.Length > 0) {
			targetedDecorationPoint = decorationPoints[0];
		}

		
		ProcessManager.instance.DisplayPreviewHighlights(decorationPoints, ProcessConfig.instance.highlightPrefab);
		SelectionManager.instance.processBuildingUI.ShowDecorationButton(decorationPrefabs.Length != 0);
		PreviewManager.instance.DisplayGridObjectPreview(decorationPrefabs, false);
		if (TutorialManager.instance.Finished) {
			DialogueManager.instance.PlayDialogue(DialogueManager.Type.DragIdle, DialogueManager.SubType.None);
			SelectionManager.instance.processBuildingUI.SetCloseButtonOn(true);
		}
		StartCoroutine(WatchForAllDecorationsFull());
	}
	
	public override Vector3 GetTargetPosition () {
		return targetedDecorationPoint.transform.position;
	}
	
	/// <summary>
	/// Places a copy at the targeted point only if that point's CanPlace accepts it, whatever the
	/// position argument. A renderer map is saved for color-choice users so
	/// ApplyMaterialsToDecorations can restore it before recoloring.
	/// </summary>
	public override void HandleChoice (GameObject choice, Vector3 position) {
		if (targetedDecorationPoint.GetComponent<DecorationAttachPoint>().CanPlace(choice)) {
			GameObject newObj = GameObject.Instantiate(choice, targetedDecorationPoint.transform.position, targetedDecorationPoint.transform.rotation);
			DecorationIndex newIndex = new DecorationIndex(newObj, this);
			PlaceIndex(newIndex);
			BuildingAnalyticsHandler.RecordBuildingChoice(newIndex.prefabIndex);
			if (newIndex.CheckUsesChoice(this) != null) {
				newIndex.SaveRendererMap();
			}
			if (overrideScale) { newObj.transform.localScale = Vector3.one * scaleToUse; }
			Destroy(newObj.GetComponent<Decoration>());
			Destroy(newObj.GetComponent<DecorationTouchHandler>());
			newObj.transform.parent = this.transform;
			targetedDecorationPoint.GetComponent<DecorationAttachPoint>().Place(newObj);
			SelectionManager.instance.processBuildingUI.StartNextButtonPulse();
		}
	}

	/// <summary>
	/// Waits out any block reveal, applies materials to each recorded decoration whose target still
	/// exists and uses a color choice, animates those decorations, and calls Finish once every
	/// animation reports done.
	/// </summary>
	private IEnumerator ApplyMaterialsToDecorations () {
		yield return StartCoroutine(CheckForBlock());
		List<GameObject> toAnimate = new List<GameObject>();
		foreach (DecorationIndex index in decorationMap.Values) {
			if (index.target != null) {
				index.LoadRendererMap();
				ColorChoice colorChoice = index.CheckUsesChoice(this);
				if (colorChoice != null) {
					index.LoadRendererMap();
					ApplyMaterial(index.target, colorChoice);
					toAnimate.Add(index.target);
				}
			}
		}
		foreach (GameObject animateTarget in toAnimate) {
			StartCoroutine(AnimateObject(animateTarget, toAnimate, toAnimate, 1.0f));
		}
		// Gives the animation coroutines a frame to run before isDone is polled.
		yield return null;
		while (!FinishedAnimating(toAnimate)) {
			yield return null;
		}
		yield return null;
		Finish();
	}

	private IEnumerator CheckForBlock () {
		// Only the first objectsToColor target decides whether to wait for the block preview
		// reveal.
		if (objectsToColor.Length > 0 && CheckAnimatePreviewBlock(objectsToColor[0].target)) {
			AttemptAnimatePreviewBlock(objectsToColor[0].target);
			yield return StartCoroutine(ApplyMaterialAfterBlockAnimate());
		}
	}

	/// <summary>
	/// Objects that were destroyed or lack AnimateBuildingComponents count as done, so an empty
	/// list finishes at once.
	/// </summary>
	private bool FinishedAnimating (List<GameObject> toAnimate) {
		foreach (GameObject obj in toAnimate) {
			if (obj != null && obj.GetComponent<AnimateBuildingComponents>() != null && !obj.GetComponent<AnimateBuildingComponents>().isDone) {
				return false;
			}
		}
		return true;
	}

	private IEnumerator ApplyMaterialAfterBlockAnimate () {
		while (!BlockPreviewManager.instance.finishedBlockReveal) {
			yield return null;
		}
	}

	public override GameObject[] GetDecorationPoints () {
		return decorationPoints;
	}

	#region helper functions
	public void FinishDecoration () {
		// Progress dialogue plays only after the tutorial, and only if at least one decoration was
		// placed.
		if (TutorialManager.instance.Finished && decorationMap.Count > 0) {
			DialogueManager.instance.PlayDialogue(DialogueManager.Type.BuildProgress, DialogueManager.SubType.None);
		}
		SelectionManager.instance.processBuildingUI.FinishDecorationPlace();
		StartCoroutine(ApplyMaterialsToDecorations());
		DialogueManager.instance.StopDialogue(DialogueManager.Type.DragIdle);
	}

	/// <summary>
	/// The adders pass their points to the next decoration stage before finishedStage lets
	/// BuildPhases advance.
	/// </summary>
	public override void Finish () {
		ProcessManager.instance.CleanupAllDecorationPoints(true);
		foreach (DecorationAttachPointAdder adder in GetComponentsInChildren<DecorationAttachPointAdder>()) {
			adder.AttachToNextDecorationStage();
		}
		finishedStage = true;
	}

	/// <summary>
	/// Exits either when the stage was finished elsewhere or when every point is filled. The
	/// finishedStage check keeps FinishDecoration from running twice.
	/// </summary>
	private IEnumerator WatchForAllDecorationsFull () {
		while (!finishedStage && !CheckFilledAll()) {
			yield return null;
		}
		PreviewManager.instance.TurnOff();
		if (!finishedStage) {
			FinishDecoration();
		}
	}

	private bool CheckFilledAll () {
		//prevent player from just clicking to next
		if (Input.GetMouseButton(0)) { return false; }
		// With no decoration points this returns true as soon as the mouse button is up.
		foreach (GameObject point in decorationPoints) {
			if (!point.GetComponent<DecorationAttachPoint>().Occupied()) {
				return false;
			}
		}
		return true;
	}

	public override void SetAttachPoint (GameObject newAttachPoint) {
		targetedDecorationPoint = newAttachPoint;
	}
	

	/// <summary>
	/// Appends the new points after the existing ones, so existing location indices keep their
	/// meaning. Example: 2 existing and 3 new give 5 points, with the new ones at indices 2 to 4.
	/// </summary>
	public void AddDecorationPoints (GameObject[] newPoints) {
		GameObject[] combined = new GameObject[decorationPoints.Length + newPoints.Length];
		Array.Copy(decorationPoints, combined, decorationPoints.Length);
		Array.Copy(newPoints, 0, combined, decorationPoints.Length, newPoints.Length);
		decorationPoints = combined;
		if (targetedDecorationPoint == null && decorationPoints.Length > 0) {
			targetedDecorationPoint = decorationPoints[0];
		}
	}

	private void PlaceIndex (DecorationIndex newIndex) {
		if (decorationMap.ContainsKey(newIndex.locationIndex)) {
			decorationMap[newIndex.locationIndex] = newIndex;
		}else {
			decorationMap.Add(newIndex.locationIndex, newIndex);
		}
	}

	public override float GetComponentScale () {
		// Uses only the x component of the parent build's local scale.
		return GetComponentInParent<ProcessBuildStages>().transform.localScale.x;
	}
	#endregion

	#region save load

	/// <summary>
	/// Only destroys unused points through Clean. Unlike SetupChoice, it does not rebuild
	/// decorationPoints.
	/// </summary>
	public override void LoadValues () {
		foreach (DecorationPointCull cull in destructionLogic) {
			cull.Clean(this);
		}
	}

	public List<DecorationIndex> GetDecorationIndexes () {
		return decorationMap.Values.ToList();
	}

	public void LoadValues (List<XmlDecoration> decorations) {
		LoadValues();
		// Saves older than version 2 get only the cleanup: no decorations are restored and
		// DestroyPreloaded does not run.
		if (GetComponentInParent<ProcessBuildStages>().version < 2) {
			return;
		}
		foreach (XmlDecoration decoration in decorations) {
			// Saved entries are matched to this stage by its GameObject name.
			if (decoration.stage == this.gameObject.name) {
				LoadValue(decoration.locationIndex, decoration.prefabIndex);
			}
		}
		DestroyPreloaded();
	}

	private void LoadValue (int locationIndex, int prefabIndex) {
		// Indexes that are out of range or point at null entries are logged and skipped, not
		// thrown.
		if (decorationPrefabs.Length <= prefabIndex || decorationPoints.Length <= locationIndex
			|| decorationPrefabs[prefabIndex] == null || decorationPoints[locationIndex] == null) {
			Debug.Log("issue loading decoration");
			return;
		}
		GameObject newObj = GameObject.Instantiate(decorationPrefabs[prefabIndex], decorationPoints[locationIndex].transform.position, 
			decorationPoints[locationIndex].transform.rotation);
		DecorationIndex newIndex = new DecorationIndex(locationIndex, prefabIndex, newObj);
		ColorChoice matChoice = newIndex.CheckUsesChoice(this);
		if (matChoice != null) {
			ApplyMaterial(newIndex.target, matChoice);
		}
		PlaceIndex(newIndex);
		// Setting transform.parent keeps the world scale, so scaleToUse applies in world space. In
		// the else branch the prefab's scale is set after parenting, so it is local to the stage.
		if (overrideScale) {
			newObj.transform.localScale = Vector3.one * scaleToUse;
			newObj.transform.parent = this.transform;
		}else {
			newObj.transform.parent = this.transform;
			newObj.transform.localScale = decorationPrefabs[prefabIndex].transform.localScale;
		}
	}

	/// <summary>
	/// Destroys every prefab reference and every point object this stage holds.
	/// </summary>
	private void DestroyPreloaded () {
		foreach (var item in decorationPrefabs) {
			Destroy(item);
		}
		foreach (var item in decorationPoints) {
			Destroy(item);
		}
	}
	#endregion
}

[Serializable]
public class DecorationPointCull {
	public ProcessStructureBuildStage structureStage;
	public List<int> choicesToAdd;
	public List<int> choicesToRemove;
	public GameObject[] toAdd;
	public GameObject[] toRemove;

	/// <summary>
	/// Rebuilds decorationPoints without destroying anything. Example: points [A], choice 1,
	/// choicesToAdd [1], toAdd [B] gives [A, B]. A choice in both lists adds, then removes.
	/// </summary>
	public void HandleCull (ProcessDecorationBuildStage decorationStage) {
		List<GameObject> newPoints = decorationStage.decorationPoints.ToList();
		if (choicesToAdd.Contains(structureStage.objectChoice)) { 
			foreach (GameObject obj in toAdd) {
				if (!newPoints.Contains(obj)) {
					newPoints.Add(obj);
				}
			} 
		}
		if (choicesToRemove.Contains(structureStage.objectChoice)) { 
			foreach (GameObject obj in toRemove) {
				newPoints.Remove(obj);
			} 
		}
		decorationStage.decorationPoints = newPoints.ToArray();
	}

	/// <summary>
	/// Destroys toRemove when the choice is a remove choice. Otherwise it destroys toAdd when the
	/// choice is not an add choice. Example: choice 1, choicesToAdd [2], choicesToRemove [3]
	/// destroys toAdd.
	/// </summary>
	public void Clean (ProcessDecorationBuildStage decorationStage) {
		if (choicesToRemove.Contains(structureStage.objectChoice)) { 
			foreach (GameObject point in toRemove) {
				GameObject.Destroy(point);
			}
		}else if (!choicesToAdd.Contains(structureStage.objectChoice)) { 
			foreach (GameObject point in toAdd) {
				GameObject.Destroy(point);
			}
		}
	}
}
