// Stand-in for UnityEngine.AudioClip (Unity cannot run here): a silent clip with a name and a length.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        private int samples;
        private int frequency;

        private AudioClip()
        {
        }

        public float length
        {
            get { return frequency > 0 ? (float)samples / frequency : 0f; }
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
        }
    }
}
