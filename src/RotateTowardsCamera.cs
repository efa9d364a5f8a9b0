/*
 * Turns the object each frame to face the main camera, yawing only.
 */
using UnityEngine;

public class RotateTowardsCamera : MonoBehaviour {

	void Update () {
		var camTarget = Camera.main.transform.position;
		camTarget.y = transform.position.y;
		transform.LookAt(camTarget);
	}
}
