/*
 * Holds scene-wide character settings behind a static instance, which is set on Awake and cleared
 * on OnDestroy only while it still points at this object. Awake also builds a lookup of desire
 * indicators keyed by their type.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterConfig : MonoBehaviour
{
    public static CharacterConfig instance;

    public DesireIndicator[] setupDesireIndicators;

    public Dictionary<Desire.Type, DesireIndicator> desireIndicators;

    public GameObject stateDisplayPrefab;

    public float userActionRange = 1f;
    public float anchorDistance;

    public AudioClip npcSpawnClip;
    public GameObject npcPrefab;
    public GameObject partyPrefab;

    public LayerMask characterLayer;
    public LayerMask characterBounceLayers;

    public float groundDistance;
    public float characterFloatHeight;

    public float maxHeroVelocity;
    public float maxSnowgieVelocity;

    public AnimationCurve touchColliderZoomScaling;

    public GameObject mapMarkerPrefab;

    private void Awake()
    {
        instance = this;

        desireIndicators = new Dictionary<Desire.Type, DesireIndicator>();
        foreach (DesireIndicator desireIndicator in setupDesireIndicators)
        {
            // Dictionary.Add throws on a duplicate key, so each type may appear only once in
            // setupDesireIndicators.
            desireIndicators.Add(desireIndicator.type, desireIndicator);
        }
    }

    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }
}
