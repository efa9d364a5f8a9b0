using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Stage where the player picks one of several structures: the hidden options are offered in the
/// preview, and the one dropped on its place is revealed. The options not chosen are left hidden for
/// the building's destruction logic to remove.
/// </summary>
public class ProcessStructureBuildStage : ProcessBuildStage {
	/// <summary>
	/// The options, children of this stage, each with a PreviewObjectData for the preview.
	/// </summary>
	public GameObject[] objectChoices;
	public int objectChoice = -1;

	public override void SetupChoice () {
		transform.localScale = Vector3.one;
		PreviewManager.instance.DisplayGridObjectPreview(objectChoices, false);
		if (TutorialManager.instance.Finished) {
			DialogueManager.instance.PlayDialogue(DialogueManager.Type.DragIdle, DialogueManager.SubType.None);
			SelectionManager.instance.processBuildingUI.SetCloseButtonOn(true);
		}
	}

	/// <summary>
	/// The dragged copy names its option; anything else is ignored.
	/// </summary>
	public override void HandleChoice (GameObject choice, Vector3 position) {
		int index = FindChoice(choice);
		if (index < 0) {
			return;
		}
		objectChoice = index;
		BuildingAnalyticsHandler.RecordBuildingChoice(index);
		Destroy(choice);
		PreviewManager.instance.TurnOff();
		DialogueManager.instance.StopDialogue(DialogueManager.Type.DragIdle);
		ApplyChoices(true);
	}

	public override void ApplyChoices (bool animate = false) {
		ApplyMaterial();
		InitTroll();
		if (animate) {
			StartCoroutine(AnimateReveal());
		} else {
			foreach (Transform child in objectChoices[objectChoice].GetComponentsInChildren<Transform>()) {
				child.localScale = Vector3.one;
			}
			finishedStage = true;
		}
	}

	private IEnumerator AnimateReveal () {
		TutorialManager.instance.StopIdleDialogue();
		List<GameObject> toColor = new List<GameObject>();
		foreach (ColorChoice choice in objectsToColor) {
			toColor.Add(choice.target);
		}
		yield return StartCoroutine(AnimateObject(objectChoices[objectChoice], toColor));
		finishedStage = true;
	}

	/// <summary>
	/// A troll building's chosen structure is the rock its troll replaces.
	/// </summary>
	private void InitTroll () {
		TrollBuildingController troll = GetComponentInParent<TrollBuildingController>();
		if (troll != null) {
			troll.Init(objectChoices[objectChoice], objectChoices[objectChoice].transform, objectChoice);
		}
	}

	/// <summary>
	/// Where the dragged option's centre snaps: its place in the building plus its offset.
	/// </summary>
	public Vector3 GetTargetPosition (GameObject choice) {
		int index = FindChoice(choice);
		if (index < 0) {
			return GetTargetPosition();
		}
		return objectChoices[index].transform.position + GetDecorationOffset(choice);
	}

	/// <summary>
	/// From the pivot to the centre of the object's renderers, so it is held and snapped by its
	/// middle.
	/// </summary>
	public Vector3 GetDecorationOffset (GameObject choice) {
		Renderer[] renderers = choice.GetComponentsInChildren<Renderer>();
		if (renderers.Length == 0) {
			return Vector3.zero;
		}
		Bounds bounds = renderers[0].bounds;
		foreach (Renderer rend in renderers) {
			bounds.Encapsulate(rend.bounds);
		}
		return bounds.center - choice.transform.position;
	}

	/// <summary>
	/// Index of the option the object was copied from, by name, or -1.
	/// </summary>
	private int FindChoice (GameObject choice) {
		string choiceName = choice.name.Replace("(Clone)", string.Empty);
		for (int i = 0; i < objectChoices.Length; i++) {
			if (objectChoices[i] != null && objectChoices[i].name == choiceName) {
				return i;
			}
		}
		return -1;
	}

	public void LoadValues (int choice) {
		objectChoice = choice;
		LoadValues();
		InitTroll();
	}
}
