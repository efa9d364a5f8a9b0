/*
 * Runs one building's construction as a coroutine: a block-material phase first, then each entry
 * in stages in array order, then a finishing sequence. The static activeProcessBuild is set when
 * the build starts and cleared at the end, and the static queries and PlaceChosenObject read the
 * build's state through it. Each phase advances only when a flag set elsewhere turns true:
 * ProcessBlockHandler.finishedMaterialPlace, then each stage's finishedStage. Finishing culls
 * objects by the structure choices, re-enables colliders, refreshes the A* graph, zooms the camera
 * out, then spawns triple objects and settles quest, music and dialogue. BuildBlockData and
 * BuildingDestructionLogic are serialized helpers for block data and choice-based destruction.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

public class ProcessBuildStages : MonoBehaviour {

	/// <summary>
	/// Holds at most one build at a time. Stages read it during setup, and IsBuilding,
	/// NextTargetPosition and PlaceChosenObject go through it rather than through their own
	/// instance.
	/// </summary>
	public static ProcessBuildStages activeProcessBuild;

	public Material[] objectMaterials;
	public Material[] cutoutReplacements;

	/// <summary>
	/// Run strictly in order, and each one must set finishedStage before BuildPhases moves on to
	/// the next.
	/// </summary>
	public ProcessBuildStage[] stages;

	/// <summary>
	/// Stays null through the block phase, then tracks the stage BuildPhases is waiting on, and is
	/// left at the last stage afterwards.
	/// </summary>
	public ProcessBuildStage currentBuildStage { get; private set;}

	public bool finishedBuild;

	/// <summary>
	/// Colliders on these objects stay enabled during the build and their bounds are pushed to the
	/// pathfinding graph. Element 0 also places the quest spawn.
	/// </summary>
	public List<GameObject> pathingColliders;

	public BuildBlockData[] buildBlocks;
	/// <summary>
	/// Indexed by choice index, and each value is an index into cutoutReplacements (see GetCutout).
	/// </summary>
	public int[] materialChoices;
	public Vector3[] constructionOffsets;
	public float constructionSize;
	public float flyCameraDistance = 5; 
	public float zoomOutDistance;

	public bool loadedFromSave { get; private set; }

	public bool inBlockPhase;

	public int version { get; set; }

	public DialogueManager.SubType dialogueType;

	public BuildingDestructionLogic[] destructionChoices;

	/// <summary>
	/// Disables the touch handler so the building ignores taps while it is being built, then starts
	/// the phase coroutine.
	/// </summary>
	public void InitiateBuild () {
		SoundManager.instance.PlaySound(ProcessConfig.instance.placeBaseClip);
		GetComponent<GridObjectTouchHandler>().enabled = false;
		StartCoroutine(BuildPhases());
		ActivityManager.instance.HandleEvent(ActivityManager.EventType.StartBuilding);
		DialogueManager.instance.PlayDialogue(DialogueManager.Type.PlacedBuilding, dialogueType);
	}

	private IEnumerator BuildPhases() {

		BuildingAnalyticsHandler.RecordStartBuildingChoice(this);
		float startTime = Time.time;

		// Must be set before SetupBuild and any stage SetupChoice, since stages look up the build
		// through this static.
		activeProcessBuild = this;

		inBlockPhase = true;
		SetupBuild();

		while(!GetComponent<ProcessBlockHandler>().finishedMaterialPlace) {
			yield return null;
		}

		inBlockPhase = false;

		foreach (ProcessBuildStage stage in stages) {
			currentBuildStage = stage;
			stage.SetupChoice();
			while (!stage.finishedStage) {
				yield return null;
			}
		}

		// Started as a separate coroutine, so the recorded time covers only the block and stage
		// phases, not the zoom-out or the finish delays.
		StartCoroutine(FinishBuild());

		BuildingAnalyticsHandler.RecordBuildingTime(this, Time.time - startTime);
	}

	private void SetupBuild () {
		foreach (ParticleSystem particle in GetComponentsInChildren<ParticleSystem>()) {
			particle.gameObject.SetActive(false);
		}

		// Disables every child collider except those belonging to pathingColliders, so the
		// pathfinding footprint stays in place while the building is incomplete.
		foreach (Collider col in GetComponentsInChildren<Collider>()) {
			if (!pathingColliders.Contains(col.gameObject)) {
				col.enabled = false;
			}
		}

		foreach (ProcessBuildStage stage in stages) {
			stage.HideAll();
		}
		UpdatePathingBounds();

		if (TutorialManager.instance.Finished) {
			SelectionManager.instance.processBuildingUI.SetCloseButtonOn(true);
		}

		GetComponent<ProcessBlockHandler>().WatchForMaterials();
	}

	private void SetupCelebration () {
		Debug.Log("Casting celebration from " + transform.position.ToString("G3"));
		// The shifted bit masks the Physics.OverlapSphere query to the "Character" layer, so only
		// colliders on that layer within 50 units are found.
		Collider[] colliders = Physics.OverlapSphere(transform.position, 50f, 1 << LayerMask.NameToLayer("Character"));
		foreach (Collider col in colliders) {
			Debug.Log("Found a collider in celebration range " + col.gameObject.name);
			CharacterAnimator anim = col.GetComponent<CharacterAnimator>();
			if (anim != null) { anim.Celebrate(); }
		}
	}

	/// <summary>
	/// The order is significant: the destruction culls and collider re-enabling come before the
	/// graph updates, finishedBuild flips only after the zoom, and DestructibleObject is added
	/// after that.
	/// </summary>
	private IEnumerator FinishBuild () {
		HandleObjectDestruction(true);
		SetupCelebration();
		BlockPreviewManager.instance.EndBlockPreview();
		SelectionManager.instance.processBuildingUI.SetCloseButtonOn(false);
		foreach (Collider col in GetComponentsInChildren<Collider>()) {
			col.enabled = true;
		}
		// Unity defers Destroy to the end of the frame, so waiting one frame lets the culled
		// objects disappear before their areas are rescanned.
		yield return null;
		foreach (GameObject obj in pathingColliders) {
			// Skips pathing objects that HandleObjectDestruction destroyed.
			if (obj != null) {
				foreach (Collider col in obj.GetComponentsInChildren<Collider>()) {
					AstarPath.active.UpdateGraphs(col.bounds);
				}
			}
		}

		yield return StartCoroutine(ZoomOut());
		// IsBuilding keeps returning true until the zoom-out ends.
		finishedBuild = true;
		yield return new WaitForSeconds(0.1f);
		gameObject.AddComponent<DestructibleObject>();
		if (TutorialManager.instance.Finished) {
			TripleObjectManager.instance.SpawnTripleObjects(GetComponentInChildren<ProcessGridObject>(), 1.0f);
		} else {
			TripleObjectManager.instance.SpawnTutorialTripleObjects(GetComponentInChildren<ProcessGridObject>());
		}

		activeProcessBuild = null;

		Destroy(gameObject.GetComponent<GridObjectTouchHandler>());
		// Adds DragCamera only when it is absent, so no duplicate is created.
		if (gameObject.GetComponent<DragCamera>() == null) {
			gameObject.AddComponent<DragCamera>();
		}
		SelectionManager.instance.Backout();

		TerrainManager.instance.UnlockNextLevel();

		activeProcessBuild = null;


		bool spawnSnowgie = QuestManager.instance.AttemptFinish(gameObject);

		// The integer Random.Range excludes its upper bound, so with 3 clips it picks index 0, 1
		// or 2.
		SoundManager.instance.PlaySound(SoundConfig.instance.buildingCompleteSounds[UnityEngine.Random.Range(0, SoundConfig.instance.buildingCompleteSounds.Length)]);

		if (spawnSnowgie) {
			// Spawns the Snowgie at the point of the first pathing collider's bounds nearest the
			// camera, raised one unit.
			CharacterManager.instance.SpawnSnowgie(pathingColliders[0].GetComponent<Collider>().bounds.ClosestPoint(Camera.main.transform.position) + Vector3.up);
			MusicManager.Instance.PlayQuestStinger();
		} else {
			// kinda hacky but we only want to index into building success dialogue if there's
			// tutorial dialogue
			if (TutorialManager.instance.Finished) {
				DialogueManager.instance.PlayDialogue(DialogueManager.Type.BuildingSuccess, dialogueType);
			}
			MusicManager.Instance.PlayBuildingStinger();
		}
	}

	/// <summary>
	/// Forwards to the active build's current stage, whichever build this is called on, and does
	/// nothing during the block phase.
	/// </summary>
	public void PlaceChosenObject (GameObject choice, Vector3 position) {
		if (activeProcessBuild != null && activeProcessBuild.currentBuildStage != null) {
			activeProcessBuild.currentBuildStage.HandleChoice(choice, position);
		}
	}

	public static bool IsBuilding () {
		return activeProcessBuild != null && !activeProcessBuild.finishedBuild;
	}

	public static Vector3 NextTargetPosition () {
		// currentBuildStage is set only once the block phase ends.
		if (activeProcessBuild == null || activeProcessBuild.finishedBuild || activeProcessBuild.currentBuildStage == null) {
			return Vector3.zero;
		}

		return activeProcessBuild.currentBuildStage.GetTargetPosition();
	}

	public void UpdatePathingBounds () {
		foreach (GameObject obj in pathingColliders) {
			AstarPath.active.UpdateGraphs(obj.GetComponent<Collider>().bounds);
		}
	}

	/// <summary>
	/// Keeps the caller's array reference, so later changes to that array show through GetCutout.
	/// </summary>
	public void ApplySelectedChoices (int[] materials) {
		materialChoices = materials;
	}

	public void SetLoadedFromSave (int version) {
		loadedFromSave = true;
		this.version = version;
	}

	public void SetupForDisplay () {
		foreach (ProcessBuildStage stage in stages) {
			stage.SetupForDisplay();
		}
	}

	public void HandleObjectDestruction (bool updatePaths) {
		foreach (BuildingDestructionLogic logic in destructionChoices) {
			logic.HandleCull(updatePaths);
		}
	}

	/// <summary>
	/// Object choices are consumed in order, one per ProcessStructureBuildStage. Example: stages
	/// [structure, decoration, structure] with objectChoices [2,0] give 2 to the first and 0 to the
	/// second. ApplyChoices runs in a second pass so every stage sees all choices.
	/// </summary>
	public void ApplySelectedChoices (int[] materials, int[] objectChoices) {
		ApplySelectedChoices(materials);
		int objectChoiceIndex = 0;
		foreach (ProcessBuildStage stage in stages) {
			if (stage is ProcessStructureBuildStage) {
				((ProcessStructureBuildStage) stage).objectChoice = objectChoices[objectChoiceIndex];
				objectChoiceIndex++;
			}
		}
		foreach (ProcessBuildStage stage in stages) {
			stage.ApplyChoices(false);
		}
	}

	/// <summary>
	/// Example: materialChoices [3,1] and choiceIndex 0 give materialIndex 3. With only 2 cutouts
	/// this returns null.
	/// </summary>
	public Material GetCutout (int choiceIndex) {
		int materialIndex = materialChoices[choiceIndex];
		if (cutoutReplacements.Length > materialIndex) {
			return cutoutReplacements[materialIndex];
		}
		return null;
	}

	/// <summary>
	/// Interpolates linearly from the current zoom to zoomOutDistance over endZoomOutTime.
	/// Mathf.Lerp clamps t, so an overshooting last frame still ends exactly on zoomOutDistance.
	/// </summary>
	private IEnumerator ZoomOut () {
		// Clears the follow target so the camera stops tracking anything during the zoom.
		MainCameraController.instance.SetFollowParameters(null, false);
		float startingDistance = MainCameraController.instance.currentZoom;
		float timePassed = 0f;

		while (timePassed < ProcessConfig.instance.endZoomOutTime) {
			timePassed += Time.deltaTime;
			float timePercent = timePassed / ProcessConfig.instance.endZoomOutTime;

			MainCameraController.instance.currentZoom = Mathf.Lerp(startingDistance, zoomOutDistance, timePercent);

			yield return null;
		}
	}
}

[Serializable]
public class BuildBlockData {
	public GameObject prefab;
	public int choice;

	/// <summary>
	/// Both helpers return arrays that are index-aligned with data.
	/// </summary>
	public static GameObject[] GetPrefabs (BuildBlockData[] data) {
		GameObject[] toReturn = new GameObject[data.Length];
		for (int i = 0; i < toReturn.Length; i++) {
			toReturn[i] = data[i].prefab;
		}
		return toReturn;
	}

	public static int[] GetChoices (BuildBlockData[] data) {
		int[] toReturn = new int[data.Length];
		for (int i = 0; i < toReturn.Length; i++) {
			toReturn[i] = data[i].choice;
		}
		return toReturn;
	}
}

[Serializable]
public class BuildingDestructionLogic {
	public ProcessStructureBuildStage structureStage;
	public int choice;
	public GameObject[] toDestroy;

	/// <summary>
	/// Destroys objects only when the linked structure stage's objectChoice equals choice. Reading
	/// a collider's bounds right after Destroy still works, because Unity defers the destruction to
	/// the end of the frame.
	/// </summary>
	public void HandleCull (bool updateBounds) {
		if (structureStage.objectChoice == choice) {
			foreach (GameObject obj in toDestroy) {
				GameObject.Destroy(obj);
				if (updateBounds && obj.GetComponent<Collider>() != null) {
					AstarPath.active.UpdateGraphs(obj.GetComponent<Collider>().bounds);
				}
			}
		}
	}
}
