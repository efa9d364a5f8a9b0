/*
 * On enable, adjusts the camera for the screen aspect relative to 4:3. Orthographic cameras have
 * their position and, optionally, their size scaled. Perspective cameras get a vertically centred
 * viewport.
 */
using UnityEngine;

public class ScaleCameraBasedOnAspectRatio : MonoBehaviour {
	
	public bool scaleSize = false;
	public bool invertScale = false;

	void OnEnable () {
		float aspectNormalization = ((4.0f/3.0f)/((float)Screen.height/Screen.width));
		if (gameObject.GetComponent<Camera>().orthographic) {
			transform.localPosition *= aspectNormalization;
			if (scaleSize) {
				if (!invertScale)
					gameObject.GetComponent<Camera>().orthographicSize *= aspectNormalization;
				else
					gameObject.GetComponent<Camera>().orthographicSize /= aspectNormalization;
			}
		} else {
			// The viewport height equals the factor and is centred, e.g. 0.8 leaves 0.1 empty
			// above and below.
			gameObject.GetComponent<Camera>().rect = new Rect(0,(1-aspectNormalization)/2,1,aspectNormalization);
		}
	}
}
