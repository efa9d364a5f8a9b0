/*
 * When enabled, scales uniformly by (4/3) divided by screen height over width.
 */
using UnityEngine;

public class ScaleBasedOnAspectRatio : MonoBehaviour {
	
	void OnEnable () {
		float aspectNormalization = ((4.0f/3.0f)/((float)Screen.height/Screen.width));
		transform.localScale = new Vector3(aspectNormalization, aspectNormalization, aspectNormalization);
	}
}
