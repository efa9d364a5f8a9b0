/*
 * Handles the build stage where a hero character is attached to the building. SetupChoice first
 * adjusts heroAttachPoints through CharacterPointCull by the structure choices. If the quest check
 * passes, the quest character is then attached automatically; otherwise attach-point highlights
 * and a character preview are shown for dragging. A dropped character is stripped of its
 * decoration components, enabled, attached to its nearest attach point and followed by the camera.
 * finishedStage is set after the reveal delay, which lets ProcessBuildStages move on.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Linq;

public class ProcessCharacterBuildStage : ProcessBuildStage {
	public GameObject targetedDecorationPoint;
	public GameObject[] heroAttachPoints;
	public GameObject[] decorationPrefabs;

	public CharacterPointCull[] destructionLogic;

	/// <summary>
	/// After the base hide, resets every attach point and the targeted point to unit scale.
	/// </summary>
	public override void HideAll () {
		base.HideAll();
		foreach (GameObject obj in heroAttachPoints) {
			obj.transform.localScale = Vector3.one;
		}
		targetedDecorationPoint.transform.localScale = Vector3.one;
	}

	public override void SetupChoice () {
		// Replaces any inspector-assigned prefabs with the configured character prefabs on every
		// setup.
		decorationPrefabs = CreationConfig.instance.characterPrefabs.ToArray();
		// Culls run before the highlights so they use the adjusted attach-point list.
		foreach (CharacterPointCull point in destructionLogic) {
			point.HandleCull(this);
		}
		transform.localScale = Vector3.one;
		// When the quest check passes, no player choice is offered and the quest character is
		// attached automatically.
		if (QuestManager.instance.CheckCompletion(ProcessBuildStages.activeProcessBuild.gameObject)) {
			
			StartCoroutine(AttachQuesterAfterDelay());
			
		}else {
			ProcessManager.instance.DisplayPreviewHighlights(heroAttachPoints, ProcessConfig.instance.highlightPrefab);
			if (TutorialManager.instance.Finished) {
				PreviewManager.instance.DisplayGridObjectPreview(decorationPrefabs, false);
				DialogueManager.instance.PlayDialogue(DialogueManager.Type.DragIdle, DialogueManager.SubType.None);
				SelectionManager.instance.processBuildingUI.SetCloseButtonOn(true);
				SelectionManager.instance.processBuildingUI.ShowDecorationButton(true);
			}else {
				// During the tutorial only the tutorial's restricted character set is previewed.
				PreviewManager.instance.DisplayGridObjectPreview(TutorialManager.instance.characterObjectsForTutorial, false);
			}
		}
	}

	/// <summary>
	/// Only a choice carrying a Character starts WatchCharacter, which ends the stage. Any other
	/// drop just closes the UI and preview.
	/// </summary>
	public override void HandleChoice (GameObject choice, Vector3 position) {
		SelectionManager.instance.processBuildingUI.SetCloseButtonOn(false);
		if (choice.GetComponent<Character>() != null) {
			BuildingAnalyticsHandler.RecordCharacterChoice(choice);
			HandleCharacterPlace(choice, position);
			StartCoroutine(WatchCharacter(choice.GetComponent<Character>()));
		}
		ProcessManager.instance.CleanupAllDecorationPoints(false);
		PreviewManager.instance.TurnOff();
		DialogueManager.instance.StopDialogue(DialogueManager.Type.DragIdle);
		TutorialManager.instance.StopIdleDialogue();
	}

	/// <summary>
	/// Checks the preview before stripping the drag-related components, then enables the object as
	/// a character owned by this building.
	/// </summary>
	private void HandleCharacterPlace (GameObject choice, Vector3 position) {
		PreviewManager.instance.CheckFinishedPreview(choice);
		Destroy(choice.GetComponent<Decoration>());
		Destroy(choice.GetComponent<DecorationTouchHandler>());
		Destroy(choice.GetComponent<RotateTowardsCamera>());
		CharacterManager.EnableCharacter(choice, GetComponentInParent<ProcessGridObject>());
		SoundManager.instance.PlaySound(SoundConfig.instance.characterPlace);
		AttachHeroCharacter(choice.GetComponent<HeroCharacter>(), position);
		if (TutorialManager.instance.Finished) {
			DialogueManager.instance.PlayDialogue(DialogueManager.Type.AddCharacterToBuilding, choice.GetComponent<HeroCharacter>().dialogueType);
		}

		SelectionManager.instance.processBuildingUI.FinishCharacterPlace();
	}

	private void AttachHeroCharacter (HeroCharacter hero, Vector3 position) {
		// Chooses the attach point nearest the hero's current transform position.
		HeroCharacterAttachPoint point = HeroCharacter.FindClosestAttach(GetComponentInParent<ProcessGridObject>(), hero.transform.position);
		point.AttachOccupier(hero);
		hero.SetAnchor(DetermineStartingAnchor());
	}

	public override GameObject[] GetDecorationPoints () {
		return heroAttachPoints;
	}

	/// <summary>
	/// Falls back to the first attach point when none is targeted. Example: with
	/// targetedDecorationPoint null and points [A, B], this returns A's position.
	/// </summary>
	public override Vector3 GetTargetPosition () {
		if (targetedDecorationPoint == null && heroAttachPoints.Length > 0) {
			targetedDecorationPoint = heroAttachPoints[0];
		}
		return targetedDecorationPoint.transform.position;
	}

	public override void Finish () {
		finishedStage = true;
		ProcessManager.instance.CleanupAllDecorationPoints(false);
		PreviewManager.instance.TurnOff();
	}

	/// <summary>
	/// The camera follows the placed character for characterRevealTime before the stage counts as
	/// finished.
	/// </summary>
	private IEnumerator WatchCharacter (Character toWatch) {
		MainCameraController.instance.SetFollowParameters(toWatch.GetComponent<CameraTransformParameters>(), false);
		yield return new WaitForSeconds(ProcessConfig.instance.characterRevealTime);
		finishedStage = true;
	}

	/// <summary>
	/// Example: a target at (0,0,0) gives (0,0,-3) after the tutorial and (10,0,-5) during it.
	/// </summary>
	private Vector3 DetermineStartingAnchor () {
		if (TutorialManager.instance.Finished) {
			return GetTargetPosition() + new Vector3(0f, 0f, -3.0f);
		}else {
			return GetTargetPosition() + new Vector3(10.0f, 0f, -5.0f);
		}
	}

	private IEnumerator AttachQuesterAfterDelay () {
		PreviewManager.instance.TurnOff();
		yield return new WaitForSeconds(0.1f);
		Character character = QuestManager.instance.currentRequest.character;
		// The explicit cast throws InvalidCastException if the quest request's character is not a
		// HeroCharacter.
		AttachHeroCharacter((HeroCharacter)character, character.transform.position);
		character.LookAtCamera();
		yield return new WaitForSeconds(ProcessConfig.instance.characterRevealTime);
		finishedStage = true;
	}

	public override void SetAttachPoint (GameObject newAttachPoint) {
		targetedDecorationPoint = newAttachPoint;
	}

	/// <summary>
	/// Runs the culls again after loading so the attach points match the saved structure choice.
	/// </summary>
	public override void LoadValues () {
		base.LoadValues();
		foreach (CharacterPointCull cull in destructionLogic) {
			cull.HandleCull(this);
		}
	}
}

[Serializable]
public class CharacterPointCull {
	public ProcessStructureBuildStage structureStage;
	public System.Collections.Generic.List<int> choicesToAdd;
	public System.Collections.Generic.List<int> choicesToRemove;
	public GameObject[] toAdd;
	public GameObject[] toRemove;

	/// <summary>
	/// Rebuilds heroAttachPoints. When the structure choice is in choicesToAdd, each missing toAdd
	/// object is appended and given attach components; when it is in choicesToRemove, each toRemove
	/// object is dropped and destroyed. Example: points [A], choice 2, choicesToAdd [2], toAdd [B]
	/// gives [A, B]. A choice in both lists adds first, then removes.
	/// </summary>
	public void HandleCull (ProcessCharacterBuildStage characterStage) {
		string animName = string.Empty;
		System.Collections.Generic.List<GameObject> currentAttachPoints = characterStage.heroAttachPoints.ToList();
		if (currentAttachPoints.Count > 0) {
			// New attach points copy the first existing point's animation name, or get the empty
			// string if there are no points.
			animName = currentAttachPoints[0].GetComponent<HeroCharacterAttachPoint>().animationNameToTrigger;
		}
		if (choicesToAdd.Contains(structureStage.objectChoice)) {
			foreach (GameObject obj in toAdd) {
				if (!currentAttachPoints.Contains(obj)) {
					currentAttachPoints.Add(obj);
					if (obj.GetComponentInChildren<HeroCharacterAttachPoint>() == null) {
						obj.AddComponent<HeroCharacterAttachPoint>().animationNameToTrigger = animName;
					}
					if (obj.GetComponentInChildren<DecorationAttachPoint>() == null) {
						obj.AddComponent<DecorationAttachPoint>();
					}
				}
			}
		}
		if (choicesToRemove.Contains(structureStage.objectChoice)) {
			foreach (GameObject obj in toRemove) {
				currentAttachPoints.Remove(obj);
				GameObject.Destroy(obj);
			}
			
		}
		characterStage.heroAttachPoints = currentAttachPoints.ToArray();
	}
}
