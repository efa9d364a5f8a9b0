/*
 * Holds scene-assigned particle prefab references and publishes the most recently awakened
 * component through a static instance, so other code can read the prefabs without a direct
 * reference.
 */
using UnityEngine;

public class ParticleConfig : MonoBehaviour {

    public static ParticleConfig instance;

    public GameObject pickedUpCharacterPrefab;

    public GameObject locationHighlightPrefab;

    public GameObject fireworksPrefab;

    public GameObject pickedUpItemPrefab;

    public GameObject revealRewardPrefab;

    public GameObject droppedPrefab;

    public GameObject droppedBuildBlockPrefab;

    public GameObject destroyedPrefab;

    public GameObject questCompletedPrefab;

    public GameObject enterWaterPrefab;

    public GameObject exitWaterPrefab;

    void Awake(){
        instance = this;
    }

    void OnDestroy() {
        // Clearing the static reference on destroy keeps callers from reaching a destroyed
        // component through it.
        instance = null;
    }
}
