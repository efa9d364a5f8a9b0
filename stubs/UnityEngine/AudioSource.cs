// Stand-in for UnityEngine.AudioSource and AudioListener (Unity cannot run here): nothing is heard; what plays is
// written to the log ("Audio: <clip name>"), and a source is playing until its clip's length has passed in game
// time (a looping clip until it is stopped).
using System;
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
                Debug.Log("Audio: " + clip.name);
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
            Debug.Log("Audio: " + clip.name);
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            PlayClipAtPoint(clip, position, 1f);
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            if (clip != null)
            {
                Debug.Log("Audio: " + clip.name);
            }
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
