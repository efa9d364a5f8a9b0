/*
 * Each frame, clears to a solid color when it is the only enabled camera, otherwise clears depth
 * only so it draws over the others.
 */
using UnityEngine;

public class SelectCameraClearMode : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
        if (Camera.allCameras.Length == 1)
        {
            GetComponent<Camera>().clearFlags = CameraClearFlags.SolidColor;
        }
        else
        {
            GetComponent<Camera>().clearFlags = CameraClearFlags.Depth;
        }
    }
}
