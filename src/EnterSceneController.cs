using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class UnlockPosition {
	public StoreManager.IAP iap;
	public GameObject targetPosition;
}

public class EnterSceneController : MonoBehaviour {
	private const string ENTRY_ID = "number_of_times_entered";

	private const int AD_FREQ = 6;

	public Camera worldCam;

	public FlybyCamera flybyCamera;

	public GameObject startingPos;

	public float tutorialDelay;

	public float normalDelay;

	public float zoomInTime;

	public float fadeTime;

	public GameObject iapPopup;

	public GameObject loadingScreen;

	public UnlockPosition[] unlockPositions;

	private DialogueManager.Type entryType;

	private DialogueManager.SubType subType;

	// Save camera info for later camera transfer
	private Vector3 cameraPos;
	private Quaternion cameraRot;
	private float cameraFOV;

	// Use this for initialization
	IEnumerator Start () {
		loadingScreen.SetActive (true);
		DialogueManager.instance.SetActivated (false);
		while (!LevelDataManager.instance.levelFinishedLoading) {
			yield return null;
		}			
		// Allow objects and entities to instantiate before fading it
		yield return null;

		// Set the camera and starting position
		SetupStartingPosition ();
		SetupCamera ();

		// Counting entries happens here, before the fade, so the counter only advances for
		// finished-tutorial, non-drone visits.
		bool useInterstitial = CheckUseInterstitial ();
		if (useInterstitial) {
			// Add in ad call
			StartCoroutine (HandleInterstitial ());
		}

		// Fade out the loading screen
		SelectionManager.instance.SetUIOn (false);
		loadingScreen.GetComponent<LoadLevelFade> ().Fade (fadeTime);
		// The loading screen is destroyed only after the full fade time, so the fade animation is
		// never cut short.
		yield return new WaitForSeconds (fadeTime);
		Destroy (loadingScreen);


		/// Transition into the game experience ///
		if (LevelDataHolder.instance.useDrone) {
			// Turn on drone camera
			flybyCamera.gameObject.SetActive (true);
		} else if (TutorialManager.instance.Finished && !useInterstitial) {
			// When the popup shows, StartNormalGame runs from HandleInterstitial after the popup
			// closes instead of here, so the zoom never starts twice.
			StartNormalGame ();
		} else if (!TutorialManager.instance.Finished) {
			SelectionManager.instance.SetUIOn (true);
			// Transition to tutorial level
			MainCameraController.instance.GetComponent<ScriptedCameraController>().SetCameraPos(cameraPos, cameraRot, cameraFOV);
			MainCameraController.instance.GetComponent<ScriptedCameraController>().StartCameraZoomIn(worldCam, zoomInTime, tutorialDelay, FinishTutorialZoom);
			TutorialManager.instance.StartTutorial();
		}
	}


	void SetupStartingPosition() {
		Vector3 targetPosition = DetermineStartingPosition ();
		// Only x and z move; the camera keeps its height.
		targetPosition.y = MainCameraController.instance.transform.position.y;
		MainCameraController.instance.transform.position = targetPosition;
	}

	void SetupCamera() {
		// Our camera isn't is the bounds of our level, so teleport it into the abounds of our level
		if (LevelDataHolder.instance.useDrone) {
			// Don't normalize rotation or position
			MainCameraController.instance.GetComponent<ScriptedCameraController> ().SetCameraPos (
				flybyCamera.GetComponentInChildren<Camera> (true).transform.position,
				flybyCamera.GetComponentInChildren<Camera> (true).transform.rotation,
				flybyCamera.GetComponentInChildren<Camera> (true).fieldOfView
			);
		} else {
			// The current camera pose is kept before the camera is moved to worldCam;
			// StartNormalGame and the tutorial branch later restore it and zoom back in toward
			// worldCam.
			cameraPos = MainCameraController.instance.cam.transform.position;
			cameraRot = MainCameraController.instance.cam.transform.rotation;
			cameraFOV = MainCameraController.instance.cam.fieldOfView;
			MainCameraController.instance.GetComponent<ScriptedCameraController> ().SetCameraPos (
				worldCam.transform.position,
				worldCam.transform.rotation,
				worldCam.fieldOfView
			);
		}
	}

	IEnumerator HandleInterstitial() {
		iapPopup.SetActive (true);
		// Polls each frame until something else hides the popup; the normal game waits
		// indefinitely while it stays open.
		while (iapPopup.activeSelf) {
			yield return null;
		}
		StartNormalGame ();
	}

	void StartNormalGame() {
		iapPopup.SetActive (false);
		DialogueManager.instance.SetActivated (true);
		// Only return the entry dialogue from the IAP we just bought, or the idle line of a normal entry
		if (entryType == DialogueManager.Type.EnterGameAfterIapPurchase || entryType == DialogueManager.Type.InGameIdle) {
			DialogueManager.instance.PlayDialogue (entryType, subType);
		}
		MainCameraController.instance.GetComponent<ScriptedCameraController>().SetCameraPos(cameraPos, cameraRot, cameraFOV);
		MainCameraController.instance.GetComponent<ScriptedCameraController>().StartCameraZoomIn(worldCam, zoomInTime, normalDelay, EnableUI);
	}

	bool CheckUseInterstitial() {
		if (TutorialManager.instance.Finished && !LevelDataHolder.instance.useDrone) {
			// The count persists across sessions, so the popup shows on entries 6, 12, 18 and so
			// on, e.g. numPlays 12 gives 12 % 6 == 0.
			int numPlays = PlayerPrefs.GetInt (ENTRY_ID, 0);
			numPlays++;
			PlayerPrefs.SetInt (ENTRY_ID, numPlays);
			// Buying everything suppresses the popup, but the counter still advances.
			if (StoreManager.Instance.CheckPurchasedAll ()) {
				return false;
			} else if (numPlays % AD_FREQ == 0) {
				return true;
			}
		} 
		return false;
	}

	void EnableUI() {
		SelectionManager.instance.SetUIOn (true);
	}

	void FinishTutorialZoom() {
		TutorialManager.instance.FinishedMove ();
	}

	Vector3 DetermineStartingPosition() {
		if (!TutorialManager.instance.Finished) {
			return startingPos.transform.position;
		}

		// Any IAP that has just been unlocked?
		List<StoreManager.IAP> unlocked = new List<StoreManager.IAP> ();
		List<StoreManager.IAP> justUnlocked = new List<StoreManager.IAP> ();
		foreach (StoreManager.StoreItem item in StoreManager.Instance.inventory) {
			if (item.justUnlocked) {
				// The flag is cleared as it is read, so a purchase moves the camera to its area
				// only on the first entry after buying.
				item.justUnlocked = false;
				justUnlocked.Add (item.iap);
			}
			if (item.Unlocked ()) {
				unlocked.Add (item.iap);
			}
		}
		if (justUnlocked.Count > 0) {
			// The idle dialogue plays only on an entry with no new purchase; both are deferred to
			// StartNormalGame, as the dialogue manager is not activated yet.
			return HandleUnlockedNewArea (unlocked, justUnlocked);
		} else {
			// What to do if we are entering a level the normal way?
			entryType = DialogueManager.Type.InGameIdle;
			subType = DialogueManager.SubType.None;
		}
		return startingPos.transform.position;
	}

	// Just handle the first IAP that we haven't looked at yet
	Vector3 HandleUnlockedNewArea(List<StoreManager.IAP> unlocked, List<StoreManager.IAP> justUnlocked) {
		// In order of importance, Anna -> Kristoff -> Olaf; breaks when we find the item

		if (justUnlocked.Contains(StoreManager.IAP.Anna) || 
			(justUnlocked.Contains(StoreManager.IAP.BuyAll) && !unlocked.Contains(StoreManager.IAP.Anna))) {

			entryType = DialogueManager.Type.EnterGameAfterIapPurchase;
			subType = DialogueManager.SubType.Arendelle;
			// With BuyAll, the first area not already counted as unlocked wins, so a single entry
			// shows at most one new area.
			return DetermineUnlock (StoreManager.IAP.Anna);
		} else if (justUnlocked.Contains(StoreManager.IAP.Kristoff) ||
			       (justUnlocked.Contains(StoreManager.IAP.BuyAll) && !unlocked.Contains(StoreManager.IAP.Kristoff))) {

			entryType = DialogueManager.Type.EnterGameAfterIapPurchase;
			subType = DialogueManager.SubType.TrollValley;
			return DetermineUnlock (StoreManager.IAP.Kristoff);
		} else if (justUnlocked.Contains(StoreManager.IAP.Olaf) ||
			       (justUnlocked.Contains(StoreManager.IAP.BuyAll) && !unlocked.Contains(StoreManager.IAP.Olaf))) {

			entryType = DialogueManager.Type.EnterGameAfterIapPurchase;
			subType = DialogueManager.SubType.None;
			return DetermineUnlock (StoreManager.IAP.Olaf);
		}
		return startingPos.transform.position;
	}

	Vector3 DetermineUnlock (StoreManager.IAP iap) {
		foreach (UnlockPosition unlock in unlockPositions) {
			if (unlock.iap == iap) {
				return unlock.targetPosition.transform.position;
			}
		}
		// An IAP with no matching UnlockPosition falls back to the normal starting position.
		return startingPos.transform.position;
	}


}
