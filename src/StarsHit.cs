/*
 * Spins its object about local Y at 90 degrees per second, independent of frame rate.
 */
using UnityEngine;

public class StarsHit : MonoBehaviour {

	void Update () {
        transform.Rotate(0, 90 * Time.deltaTime, 0);
	}
}
