/*
 * Loads the scene named by sceneToLoad through Application.LoadLevel when LoadScene is called.
 */
using UnityEngine;

public class SimpleSceneChange : MonoBehaviour {
    public string sceneToLoad;

    public void LoadScene() {
        Application.LoadLevel(sceneToLoad);
    }
}
