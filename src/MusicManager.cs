/*
 * Keeps one persistent music player across scene loads, starting on the menu track and fading to
 * the game or menu track on request. ToggleMusic is driven by the saved music-and-sound preference
 * and by later settings changes, and it sets both the mixer's MusicVolume parameter and the volume
 * field. That field also scales the one-shot stingers and effects played at the main camera.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(AudioSource))]
public class MusicManager : MonoBehaviour
{
    public static MusicManager Instance;

    public AudioClip menuMusic;
    public AudioClip gameMusic;
    public AudioClip questStinger;
    public AudioClip buildingStinger;

    AudioSource audio;

    public float volume = 1f;

    public bool isBoot = true;

    void Awake()
    {
        // The first instance survives scene loads and subscribes to settings changes; any later
        // copy destroys itself and returns before touching audio.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);

            PlayerPrefsButton.OnSettingsChange += UpdateSoundOn;
        }
        else
        {
            Destroy(gameObject);
            return;
        }

        audio = GetComponent<AudioSource>();
        audio.clip = menuMusic;
        audio.Play();

        // A missing key defaults to 1, so music starts on.
        int isMusicOn = PlayerPrefs.GetInt("id_music_and_sound_on", 1);

        if (isMusicOn == 0)
        {
            ToggleMusic(false);
        }
    }

    void UpdateSoundOn(string preferenceSet)
    {
        if (preferenceSet == "id_music_and_sound_on")
        {
            ToggleMusic(PlayerPrefs.GetInt("id_music_and_sound_on", 1) == 1);
        }
    }

    public void PlayQuestStinger()
    {
        // Camera.main needs a camera tagged MainCamera in the scene.
        AudioSource.PlayClipAtPoint(questStinger, Camera.main.transform.position, volume);
    }

    public void PlayBuildingStinger()
    {
        AudioSource.PlayClipAtPoint(buildingStinger, Camera.main.transform.position, volume);
    }

    public void PlaySFX(AudioClip clip)
    {
        AudioSource.PlayClipAtPoint(clip, Camera.main.transform.position, volume);
    }

    public void ToggleMusic(bool isOn)
    {
        if (isOn)
        {
            // Mixer values are in decibels: 0 leaves the group at full level and -80 is the
            // mixer's floor. The AudioSource must have an output mixer group assigned.
            audio.outputAudioMixerGroup.audioMixer.SetFloat("MusicVolume", 0f);
            volume = 1f;
            audio.volume = volume;
        }
        else
        {
            audio.outputAudioMixerGroup.audioMixer.SetFloat("MusicVolume", -80f);
            volume = 0f;
            audio.volume = volume;
        }
    }

    public void TransitionToGame()
    {
        StartCoroutine(TransitionToGameStep());
    }

    IEnumerator TransitionToGameStep()
    {
        float timer = 1f;

        // Fades out over about one second, swaps the clip, then fades back in from wherever the
        // timer stopped. When volume is 0, the music stays silent throughout.
        while (timer > 0)
        {
            timer -= Time.deltaTime;

            audio.volume = timer * volume;

            yield return null;
        }

        audio.clip = gameMusic;
        audio.Play();

        while (timer < 1)
        {
            timer += Time.deltaTime;

            audio.volume = timer * volume;

            yield return null;
        }
    }

    public void TransitionToMenu()
    {
        StartCoroutine(TransitionToMenuStep());
    }

    IEnumerator TransitionToMenuStep()
    {
        float timer = 1f;

        while (timer > 0)
        {
            timer -= Time.deltaTime;
            audio.volume = timer * volume;

            yield return null;
        }

        audio.clip = menuMusic;
        audio.Play();

        while (timer < 1)
        {
            timer += Time.deltaTime;

            audio.volume = timer * volume;

            yield return null;
        }
    }
}
