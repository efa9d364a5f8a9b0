// Stand-in for UnityEngine.Audio.AudioMixer and AudioMixerGroup (Unity cannot run here): a mixer keeps the
// exposed parameters the game sets; a group only knows its mixer.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private Dictionary<string, float> parameters = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            parameters[name] = value;
            return true;
        }
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer { get; set; }
    }
}
