using UnityEngine;

/// <summary>
/// Tuning values and prefabs for placing and building a process building.
/// </summary>
public class ProcessConfig : MonoBehaviour {

	public static ProcessConfig instance;

	#region prefabs
	public GameObject blockLocationPrefab;
	public GameObject ghostPrefab;
	public GameObject revealParticlePrefab;
	public GameObject highlightPrefab;
	#endregion

	#region blocks
	public AnimationCurve danceRotate;
	public AnimationCurve yDanceValue;
	/// <summary>
	/// Keyed on the active build's width in cells.
	/// </summary>
	public AnimationCurve buildBlockScaleSize;
	public float plankDropSpeed;
	#endregion

	#region components
	/// <summary>
	/// Share of the way to full scale over a component's reveal, keyed from 0 to 1.
	/// </summary>
	public AnimationCurve componentRevealCurve;
	public float componentRevealTime = 0.5f;
	public float minDecorationY;
	public AnimationCurve snapShiftTowardsMouse;
	public float previewRotationLimit;
	public float characterRevealTime;
	#endregion

	public Vector3 cameraRigOffset;
	public float endZoomOutTime;
	public AudioClip placeBaseClip;

	void Awake () {
		instance = this;
	}

	void OnDestroy () {
		if (instance == this) {
			instance = null;
		}
	}
}
