/*
 * Singleton that plays one-shot effects through its AudioSource or at world positions. Its volume
 * is 1 or 0, read from a PlayerPrefs switch. The volume is read again when a settings button
 * reports that key changed.
 */
using System;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public static SoundManager instance;
    private const string soundSettingsSave = "id_music_and_sound_on";

    private AudioSource audioSource;
    /// <summary>
    /// Either 0 or 1; it multiplies every clip played here.
    /// </summary>
    public float volume { get; private set; }

    private void Awake()
    {
        SoundManager.instance = this;
        // A missing key defaults to 1, so sound starts on.
        this.volume = ((PlayerPrefs.GetInt(SoundManager.soundSettingsSave, 1) == 1) ? 1f : 0f);
        this.audioSource = base.GetComponent<AudioSource>();
        PlayerPrefsButton.OnSettingsChange += new Action<string>(this.UpdateSoundOn);
    }

    private void OnDestroy()
    {
        PlayerPrefsButton.OnSettingsChange -= new Action<string>(this.UpdateSoundOn);
        // Clears the static reference only if it still points here.
        if (SoundManager.instance == this)
        {
            SoundManager.instance = null;
        }
    }

    private void UpdateSoundOn(string preferenceSet)
    {
        if (preferenceSet == SoundManager.soundSettingsSave)
        {
            this.volume = ((PlayerPrefs.GetInt(SoundManager.soundSettingsSave, 1) == 1) ? 1f : 0f);
        }
    }

    public void PlaySound(AudioClip audioClip, float customVolume = 1f)
    {
        if (audioClip == null)
        {
            return;
        }
        // Final volume is the switch times customVolume: 1 × 0.5 plays at half, while a switch of
        // 0 silences any customVolume.
        this.audioSource.PlayOneShot(audioClip, this.volume * customVolume);
    }

    public void PlaySoundAtLocation(AudioClip audioClip, Vector3 position)
    {
        if (audioClip == null)
        {
            return;
        }
        // AudioSource.PlayClipAtPoint plays through its own temporary source at position, not this
        // component's AudioSource, and takes no customVolume.
        AudioSource.PlayClipAtPoint(audioClip, position, this.volume);
    }

    public void PlayRandomSound(AudioClip[] sounds, float customVolume = 1f)
    {
        this.PlaySound(SoundConfig.GetRandomSound(sounds), customVolume);
    }

    /// <summary>
    /// Sets the global listener volume and saves the flag, but doesn't change volume here; volume
    /// follows the flag on the next Awake or settings-change event for this key.
    /// </summary>
    public void ToggleSound(bool isEnabled)
    {
        if (isEnabled)
        {
            AudioListener.volume = 1f;
            PlayerPrefs.SetInt(SoundManager.soundSettingsSave, 1);
            return;
        }
        AudioListener.volume = 0f;
        PlayerPrefs.SetInt(SoundManager.soundSettingsSave, 0);
    }
}
