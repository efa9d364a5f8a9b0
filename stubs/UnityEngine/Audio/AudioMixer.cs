// Stand-in for UnityEngine.Audio.AudioMixer and AudioMixerGroup (Unity cannot run here): a mixer keeps the
// exposed parameters the game sets; a group knows its mixer and the exposed parameter that sets its level.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        internal Dictionary<string, float> parameters = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            parameters[name] = value;
            return true;
        }
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer { get; set; }
        /// <summary>The exposed parameter that sets this group's level, as the mixer asset exposes it.</summary>
        public string volumeParameter { get; set; }

        /// <summary>The group's level in decibels: its exposed parameter's value, 0 (full) until set.</summary>
        internal float level
        {
            get
            {
                float value;
                return audioMixer != null && volumeParameter != null && audioMixer.parameters.TryGetValue(volumeParameter, out value) ? value : 0f;
            }
        }
    }
}
