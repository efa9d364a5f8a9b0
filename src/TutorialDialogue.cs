using System.Collections;
using UnityEngine;

/// <summary>
/// The tutorial's own lines, played on this object's AudioSource (the DialogueManager stays off until the
/// tutorial is finished): one-off lines, and an idle line that repeats until the player does what it asks.
/// They follow the narration switch as the DialogueManager's lines do.
/// </summary>
public class TutorialDialogue : MonoBehaviour
{
    /// <summary>
    /// One clip per Clip value, in the enum's order.
    /// </summary>
    public AudioClip[] clips;
    /// <summary>
    /// Seconds of quiet after an idle line before it plays again.
    /// </summary>
    public float idleRepeatTime = 8f;

    private AudioSource audioSource;

    private void Awake()
    {
        audioSource = GetComponent<AudioSource>();
        UpdateNarrationOn(DialogueManager.dialogueSettingsSave);
        PlayerPrefsButton.OnSettingsChange += UpdateNarrationOn;
    }

    private void OnDestroy()
    {
        PlayerPrefsButton.OnSettingsChange -= UpdateNarrationOn;
    }

    /// <summary>
    /// Narration is a plain on/off switch: volume is 1 or 0. A missing key defaults to on.
    /// </summary>
    private void UpdateNarrationOn(string preferenceSet)
    {
        if (preferenceSet == DialogueManager.dialogueSettingsSave)
        {
            audioSource.volume = PlayerPrefs.GetInt(DialogueManager.dialogueSettingsSave, 1) == 1 ? 1f : 0f;
        }
    }

    public void PlayOneOff(Clip clip)
    {
        audioSource.clip = clips[(int)clip];
        audioSource.Play();
    }

    public void PlayIdle(Clip clip)
    {
        StopIdle();
        StartCoroutine(RepeatIdle(clip));
    }

    public void StopIdle()
    {
        StopAllCoroutines();
    }

    public bool IsPlaying()
    {
        return audioSource.isPlaying;
    }

    private IEnumerator RepeatIdle(Clip clip)
    {
        while (true)
        {
            PlayOneOff(clip);
            yield return new WaitForSeconds(clips[(int)clip].length + idleRepeatTime);
        }
    }

    public enum Clip { Intro, OpenBuildMenu, PlaceBuilding, PlaceCrystals, AttachCharacter, TapSnowflake, PopSnowflake, Finish }
}
