// Stand-in for Unity's AudioClip (headless engine stand-in): sound data is never loaded, only the
// length; a missing clip is a blank one of length 0.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        private AudioClip() { }

        public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

        public int samples { get; private set; }

        public int channels { get; private set; }

        public int frequency { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
        }
    }
}
