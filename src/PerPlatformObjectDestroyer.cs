using UnityEngine;

public class PerPlatformObjectDestroyer : MonoBehaviour {
	public RuntimePlatform supportedPlatform;

	public bool invert = false;

	// Use this for initialization
	void Start () {
		// Keeps the object only on supportedPlatform, or with invert, only elsewhere.
		bool supported = Application.platform == supportedPlatform;
		if (!invert) {
			if (!supported) {
				Destroy(this.gameObject);
			}
		} else {
			if (supported) {
				Destroy(this.gameObject);
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
