using System;
using Calleza.Enums;
using UnityEngine;

namespace BranoVex.Audio
{
    /// <summary>
    ///   <para>Audio clip data holds clip information. Each clip can be assigned to a different mixer group if needed.</para>
    /// </summary>
    [Serializable]
    public struct AudioClipData
    {
        public string name;
        public Sound sound;
        public AudioClip audioClip;
        /// <summary>
        /// Time in seconds, per the field name.
        /// </summary>
        public float loopAfterSec;
        /// <summary>
        /// Selects which mixer group the clip plays through.
        /// </summary>
        public AudioMixerType mixerType;
    }
}
