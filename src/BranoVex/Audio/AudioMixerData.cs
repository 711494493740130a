using System;
using Calleza.Enums;
using UnityEngine.Audio;

namespace BranoVex.Audio
{
    /// <summary>
    ///   <para>Container for audio mixer data.</para>
    /// </summary>
    [Serializable]
    public struct AudioMixerData
    {
        public string name;
        /// <summary>
        /// Pairs this mixer type with the group in mixerGroup.
        /// </summary>
        public AudioMixerType mixerType;
        public AudioMixerGroup mixerGroup;
    }
}
