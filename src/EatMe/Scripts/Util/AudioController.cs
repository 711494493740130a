using UnityEngine;

namespace EatMe.Scripts.Util
{
    /// <summary>
    /// One pooled audio source of AudioService: plays one clip at a time, once or looped, and
    /// remembers which sound it plays so a loop can be found again to change or stop it.
    /// </summary>
    public class AudioController : MonoBehaviour
    {
        private AudioSource audioSource;

        /// <summary>
        /// The Sound value of the clip last played, as an int.
        /// </summary>
        public int soundClipId { get; private set; }

        public bool isAudioPlaying
        {
            get { return audioSource != null && audioSource.isPlaying; }
        }

        private void Awake()
        {
            audioSource = GetComponent<AudioSource>();
            if (audioSource == null)
            {
                audioSource = gameObject.AddComponent<AudioSource>();
            }
            audioSource.playOnAwake = false;
        }

        /// <summary>
        /// Starts the clip time seconds in, at speed times its normal pitch.
        /// </summary>
        public void Play(int soundClipId, AudioClip clip, bool loop, float time, float speed, float volume)
        {
            this.soundClipId = soundClipId;
            audioSource.clip = clip;
            audioSource.loop = loop;
            audioSource.pitch = speed;
            audioSource.volume = volume;
            audioSource.Play();
            audioSource.time = time;
        }

        public void SetVolume(float volume)
        {
            audioSource.volume = volume;
        }

        public void Stop()
        {
            audioSource.Stop();
        }
    }
}
