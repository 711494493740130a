namespace BranoVex.Audio
{
    /// <summary>
    /// Names a mixer group: AudioService pairs each value with a group in its audioMixers list
    /// and routes a clip through the group of its AudioClipData.mixerType.
    /// </summary>
    public enum AudioMixerType
    {
    }
}
