// Stand-in for UnityEngine.AudioSource and AudioListener (Unity cannot run here): nothing is heard; what plays is
// written to the log ("Audio: <clip name>", with the level it plays at when that is below full, e.g.
// "Audio: GameMusic (volume 0, mixer -80 dB)"), and a source is playing until its clip's length has passed in game
// time (a looping clip until it is stopped).
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine.Audio;

namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public AudioMixerGroup outputAudioMixerGroup { get; set; }

        private float sourceVolume = 1f;
        [NonSerialized]
        private bool playing;
        [NonSerialized]
        private float playStart;
        [NonSerialized]
        private float oneShotsEnd;

        public float volume
        {
            get { return sourceVolume; }
            set { sourceVolume = Mathf.Clamp01(value); }
        }

        public bool isPlaying
        {
            get
            {
                bool clipPlaying = playing && clip != null && (loop || Time.time < playStart + clip.length);
                return clipPlaying || Time.time < oneShotsEnd;
            }
        }

        public void Play()
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            playing = true;
            playStart = Time.time;
            if (clip != null)
            {
                Log(clip, volume, outputAudioMixerGroup);
            }
        }

        public void Stop()
        {
            playing = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
            PlayOneShot(clip, 1f);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            if (clip == null)
            {
                return;
            }
            oneShotsEnd = Math.Max(oneShotsEnd, Time.time + clip.length);
            Log(clip, volume * volumeScale, outputAudioMixerGroup);
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            PlayClipAtPoint(clip, position, 1f);
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            if (clip != null)
            {
                Log(clip, volume, null);
            }
        }

        /// <summary>Writes what plays to the log, with its volume and its mixer group's level when below full.</summary>
        private static void Log(AudioClip clip, float level, AudioMixerGroup group)
        {
            List<string> below = new List<string>();
            if (level < 1f)
            {
                below.Add("volume " + level.ToString("0.##;0.##;0", CultureInfo.InvariantCulture));
            }
            if (group != null && group.level < 0f)
            {
                below.Add("mixer " + group.level.ToString("0.#", CultureInfo.InvariantCulture) + " dB");
            }
            Debug.Log("Audio: " + clip.name + (below.Count > 0 ? " (" + string.Join(", ", below) + ")" : ""));
        }

        private void OnDisable()
        {
            playing = false;
            oneShotsEnd = 0f;
        }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }
}
