using UnityEngine;

/// <summary>
/// Lets a character ride on this one. The rider sits on the mount, its own AI overridden, until
/// rideTime has passed or either of them is picked up.
/// </summary>
public class SvenRide : MonoBehaviour {

	public float rideTime = 10f;

	public GameObject rider { get; private set; }
	float rideTimer;

	void Update () {
		if (rider != null) {
			rideTimer -= Time.deltaTime;
			if (rideTimer <= 0) {
				Dismount();
			}
		}
	}

	/// <summary>
	/// The rider is parented to the mount and sits its rideOffset above it.
	/// </summary>
	public void SetRider (GameObject newRider) {
		rider = newRider;
		rideTimer = rideTime;
		rider.GetComponent<Character>().OverrideAI(true);
		rider.transform.parent = transform;
		rider.transform.position = transform.position + Vector3.up * rider.GetComponent<HeroCharacter>().rideOffset;
		rider.transform.rotation = transform.rotation;
	}

	/// <summary>
	/// Sets the rider down beside the mount and hands it back to its AI.
	/// </summary>
	public void Dismount () {
		if (rider == null) {
			return;
		}
		GameObject oldRider = rider;
		rider = null;
		oldRider.transform.parent = null;
		oldRider.transform.position = transform.position + transform.right;
		oldRider.GetComponent<Character>().OverrideAI(false);
	}
}
