// Stand-in for Unity's AudioMixerGroup (headless engine stand-in): a mixer output an AudioSource
// can be routed to; nothing is mixed.
namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
        internal AudioMixerGroup() { }
    }
}
