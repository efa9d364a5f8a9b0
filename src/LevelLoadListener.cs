/*
 * Persists across scenes and checks each frame for the L key or an analytics request. On iPhone it
 * takes the level name from analytics and clears the request. It then loads every save slot whose
 * name matches.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelLoadListener : MonoBehaviour {

	public string levelToTest;

	// Use this for initialization
	void Awake () {
		DontDestroyOnLoad (gameObject);
	}
	
	// Update is called once per frame
	void Update () {
		HasANewLevel ();
	}

	void HasANewLevel() {
		if (Input.GetKeyDown (KeyCode.L) || Analytics.DorteroWantsLevelLoad ()) {
			if (Application.platform == RuntimePlatform.IPhonePlayer) {
				levelToTest = Analytics.DorteroGetLevelToLoad ();
				Analytics.DorteroClearLevelLoad ();
			}
			AttemptLoadLevel (levelToTest);
		}
	}

	void AttemptLoadLevel(string toLoad){

		List<SlotData> allSlots = SaveSlotManager.GetExistingSaveSlots ();
		foreach (SlotData curr in allSlots) {
			if (SaveSlotObject.GetSaveSlotName (curr.slotNum) == toLoad) {
				LoadLevel (curr.slotNum);
			}
		}
	}

	void LoadLevel(int slotNum){
		// Create or redirect LevelDataHolder object

		if (LevelDataHolder.instance == null) {
			GameObject levelDataGo = new GameObject("LevelDataHolder");
			// The save name is "levelData" plus the slot number; slot 2 gives "levelData2".
			levelDataGo.AddComponent<LevelDataHolder>().Init("levelData"+ slotNum);
		} else {
			LevelDataHolder.instance.levelSaveName = "levelData"+ slotNum;
		}

		// The gameplay state is switched before the scene load starts.
		CurrentSceneState.Instance.LoadGameplay ();

		Application.LoadLevel ("BuildProto");
	}
}
