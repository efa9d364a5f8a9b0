/*
 * Exposes inspector-set colors, timings, a shake curve and a prefab through a static instance set
 * in Awake.
 */
using UnityEngine;

public class GridOptionConfig : MonoBehaviour {
    
    public static GridOptionConfig instance;

    public Color normalColor;
    public Color validColor;
    public Color invalidColor;

    public float holdUntilMoveTime;
    public float shakeStartTime;
    public AnimationCurve shakeIntensity;

    public float tapHoverSpeed;
    
    public GameObject viabilityDisplayPrefab = null;

    void Awake() {
        instance = this;
    }

    void OnDestroy() {
        // Leaves the field alone if a later Awake replaced it.
        if(instance == this) {
            instance = null;
        }
    }

}
