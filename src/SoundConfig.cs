/*
 * Exposes inspector-assigned sound clips through one static instance and picks random clips from
 * arrays.
 */
using System;
using UnityEngine;

public class SoundConfig : MonoBehaviour
{
    public static SoundConfig instance;
    
    public AudioClip[] dropSounds;
    public AudioClip[] dropBuildingSounds;
    public AudioClip[] dropBlockSounds;
    public AudioClip[] buildingCompleteSounds;
    public AudioClip failSound;
    public AudioClip uiPopSound;
    public AudioClip[] pickupSounds;
    public AudioClip[] pickupBuildingSounds;
    public AudioClip characterPlace;
    public AudioClip destructionEnter;
    public AudioClip destructionLeave;
    public AudioClip[] destructionTriggers;
    public AudioClip[] decorationSounds;
    public AudioClip crystalsPlacedAllSound;
    public AudioClip[] consumeCrystalSounds;
    public AudioClip pickupCharacterSound;
    public AudioClip dropCharacterSound;
    public AudioClip questTapSound;

    private void Awake()
    {
        // The last SoundConfig to wake replaces any earlier one.
        instance = this;
    }

    private void OnDestroy()
    {
        // Clears the reference only when it still points here, so destroying a replaced copy keeps
        // the newer one.
        if (instance == this)
        {
            instance = null;
        }
    }

    public static AudioClip GetRandomSound(AudioClip[] sounds)
    {
        // Integer Range excludes its maximum, so three clips give index 0, 1 or 2; an empty array
        // gives 0, which throws.
        return sounds[Mathf.FloorToInt(UnityEngine.Random.Range(0, sounds.Length))];
    }
}
