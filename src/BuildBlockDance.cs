/*
 * Spins an object around a centre point and bobs it, using two ProcessConfig curves timed from
 * when it appeared. SetCenter must run first: it records the start position and the flat distance
 * to the centre, and disables the first child collider.
 */
using UnityEngine;

public class BuildBlockDance : MonoBehaviour {

	private Vector3 center;
	private float timeAlive= 0;
	private float maxDistance;
	private Vector3 start;

	public void SetCenter(Vector3 center) {
		this.center = center;
		maxDistance = Vector2.Distance(new Vector2(transform.position.x, transform.position.z), new Vector2(center.x, center.z));
		start = transform.position;
		if (GetComponentInChildren<Collider>() != null) {
			GetComponentInChildren<Collider>().enabled = false;
		}
	}

	private void Update() {
		timeAlive += Time.deltaTime;
		transform.RotateAround(center, Vector3.up, ProcessConfig.instance.danceRotate.Evaluate(timeAlive));
		// Bob height is scaled by 5 minus twice that distance: distance 1 gives 3 and 2.5 gives 0,
		// so farther objects bob less, and past 2.5 the bob inverts.
		float yValue = start.y + ProcessConfig.instance.yDanceValue.Evaluate(timeAlive) * (5 - maxDistance * 2);
		Vector3 newPos = transform.position;
		newPos.y = yValue;
		transform.position = newPos;
	}
}
