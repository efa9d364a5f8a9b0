/*
 * Reloads the currently loaded scene by index when Reload is called.
 */
using UnityEngine;

public class ReloadScene : MonoBehaviour {

	public void Reload() {
		Application.LoadLevel(Application.loadedLevel);
	}
}
