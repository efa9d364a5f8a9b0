/*
 * Drives a map camera that takes over from the main camera. On enable it records its own starting
 * pose once and glides from the main camera's pose to that stored pose over about one second.
 * While it is not moving, Update places a marker for each HeroCharacter and a locked icon for each
 * unpurchased region. ReturnToPreviousView glides back to the main camera's pose, then deactivates
 * the parent object and re-enables the main camera. The isTransitioning flag is shared by both
 * coroutines and Update.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class WorldCamera : MonoBehaviour
{
	Vector3 worldPos;
	Quaternion worldRot;
	float worldFOV;
	/// <summary>
	/// Makes sure the world pose is read only on the first enable. After a return the camera is
	/// left at the main camera's pose, so a later read would store that pose instead.
	/// </summary>
	bool isInitialized = false;
	Camera thisCamera;

	public bool isTransitioning = false;

	public Transform mapUIParent;
	private List<GameObject> regionIcons = new List<GameObject>();
	HeroCharacter[] heros;

	public GameObject[] heroIcons;

	public AnimationCurve rotationRate;

	public PropGridOccupier[] iapRegions;
	public AudioClip[] zoomClips;

	public GameObject droneCamButton;

	void OnEnable()
	{
		//Store camera position of world camera
		if(!isInitialized)
		{
			thisCamera = GetComponent<Camera>();
			worldPos = transform.position;
			worldRot = transform.rotation;
			worldFOV = thisCamera.fieldOfView;
			isInitialized = true;
		}
		// The drone camera button is shown only when more than one ProcessBuildStages exists in
		// the scene.
		if(FindObjectsOfType<ProcessBuildStages>().Length > 1)
		{
			droneCamButton.SetActive(true);
		}
		else
		{
			droneCamButton.SetActive(false);
		}
		StartCoroutine(MapCameraTransitionOut());
		thisCamera.enabled = true;
		MainCameraController.instance.cam.enabled = false;
	}


	IEnumerator MapCameraTransitionOut()
	{
		// StartCoroutine runs the body up to the first yield at once, so the flag is already set
		// when OnEnable returns.
		isTransitioning = true;
		Vector3 startPos =  Camera.main.transform.position;
		Quaternion startRot = Camera.main.transform.rotation;
		float startFOV = Camera.main.fieldOfView;

		float timer = 0.0f;
		// Snapping to the main camera's pose first makes the glide start from the view the player
		// was just seeing.
		transform.position = startPos;
		transform.rotation = startRot;
		thisCamera.fieldOfView = startFOV;

		while(timer < 1.0f)
		{
			// The elapsed seconds are used directly as the lerp fraction. A final step such as
			// timer 1.02 is clamped by Lerp, so the camera lands exactly on the target.
			timer += Time.deltaTime;

			transform.position = Vector3.Lerp(startPos, worldPos, timer);
			transform.rotation = Quaternion.Lerp(startRot, worldRot, timer);
			thisCamera.fieldOfView = Mathf.Lerp(startFOV, worldFOV, timer);
			yield return null;
		}
		isTransitioning = false;
	}

	void SetupHeroIcons()
	{
		heros = FindObjectsOfType<HeroCharacter>();
		heroIcons = new GameObject[heros.Length];
		for(int i = 0; i < heros.Length; i++)
		{
			GameObject newHeroIcon = Instantiate(CharacterConfig.instance.mapMarkerPrefab);
			newHeroIcon.transform.parent = mapUIParent;
			newHeroIcon.transform.localScale = Vector3.one;
			newHeroIcon.transform.rotation = Quaternion.Euler(0,0,0);
			newHeroIcon.transform.localPosition = new Vector3(0,0,0);
			newHeroIcon.GetComponent<Image>().sprite = heros[i].mapSprite;
			newHeroIcon.GetComponent<Image>().SetNativeSize();
			heroIcons[i] = newHeroIcon;
			PositionHeroIcon(i);

		}
	}

	void CheckIAPRegions()
	{
		foreach(PropGridOccupier o in iapRegions)
		{
			if(!StoreManager.Instance.IsProductPurchased(o.iap))
			{
				GameObject newLockedIcon = Instantiate(GridLocationConfig.instance.lockedRegionMapIconPrefab);
				newLockedIcon.transform.parent = mapUIParent;
				newLockedIcon.transform.localScale = Vector3.one;
				newLockedIcon.transform.localPosition = new Vector3(0,0,0);
				newLockedIcon.GetComponent<Image>().sprite = o.regionMapIcon;
				regionIcons.Add(newLockedIcon);

				// The anchor point is the region's renderer bounds centre moved 15 units along -x
				// and 5 along -z in world space, then turned into viewport coordinates.
				Vector3 viewportPos = thisCamera.WorldToViewportPoint(o.GetComponent<Renderer>().bounds.center + (Vector3.right * -15.0f) + (Vector3.forward * -5.0f));
				RectTransform rectTransform = newLockedIcon.GetComponent<RectTransform>();

				// Setting both anchors to the same viewport point (0–1 per axis) pins the icon at
				// that fraction of the parent rect.
				rectTransform.anchorMax = viewportPos;
				rectTransform.anchorMin = viewportPos;
				rectTransform.localRotation = Quaternion.identity;
			}
		}
	}

	void ClearHeroIcons()
	{
		for(int i = 0; i < heroIcons.Length; i++)
		{
			Destroy(heroIcons[i]);
		}

		for(int i = 0; i < regionIcons.Count; i++)
		{
			Destroy(regionIcons[i]);
		}
		regionIcons.Clear();
		// An empty array rather than null keeps the Length checks in Update valid. It also lets
		// setup run again once the transition ends.
		heroIcons = new GameObject[0];
	}

	IEnumerator MapCameraTransitionReturn()
	{
		SoundManager.instance.PlaySound(zoomClips[Random.Range(0,zoomClips.Length)], 1.0f);
		isTransitioning = true;
		// The main camera is disabled but still in place, so its pose can be read as the return
		// target.
		Vector3 targetPos =  MainCameraController.instance.cam.transform.position;
		Quaternion targetRot = MainCameraController.instance.cam.transform.rotation; 
		float targetFOV = MainCameraController.instance.cam.fieldOfView;

		float timer = 0.0f;

		while(timer < 1.0f)
		{
			timer += Time.deltaTime;

			transform.position = Vector3.Lerp(worldPos, targetPos, timer);
			transform.rotation = Quaternion.Lerp(worldRot, targetRot, timer);
			thisCamera.fieldOfView = Mathf.Lerp(worldFOV, targetFOV, timer);
			yield return null;
		}

		//Return to actually world camera and return
		isTransitioning = false;
		// Deactivating the parent also deactivates this camera, so OnEnable runs again the next
		// time the map opens.
		transform.parent.gameObject.SetActive(false);
		MainCameraController.instance.cam.enabled = true;
	}

	public void ReturnToPreviousView()
	{
		if(!isTransitioning)
		{	
			StartCoroutine(MapCameraTransitionReturn());
		}
	}

	void PositionHeroIcon(int index)
	{
		Vector3 viewportPos = thisCamera.WorldToViewportPoint(heros[index].transform.position);
		RectTransform rectTransform = heroIcons[index].GetComponent<RectTransform>();

		rectTransform.anchorMax = viewportPos;
		rectTransform.anchorMin = viewportPos;
		rectTransform.localRotation = Quaternion.identity;
	}

	void Update()
	{
		// Markers are placed from viewport positions, so they go out of date while the camera
		// moves. They are removed here and rebuilt in the branch below.
		if(isTransitioning && heroIcons.Length > 0)
		{
			ClearHeroIcons();
		}
		if(!isTransitioning)
		{
			if(heroIcons.Length == 0 && regionIcons.Count == 0)
			{
				SetupHeroIcons();
				CheckIAPRegions();
			}
			else
			{
				// Only hero markers are repositioned each frame. Region icons keep the placement
				// set when they were created.
				for(int i = 0; i < heroIcons.Length; i++)
				{
					PositionHeroIcon(i);
				}
			}

		}
	}
}
