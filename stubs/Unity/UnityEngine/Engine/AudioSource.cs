// Stand-in for Unity's AudioSource (headless engine stand-in): no sound is output; isPlaying is
// true after Play (or PlayOneShot) until Stop, Pause, disabling, or the clip's length passes at
// the source's pitch (never, for a looping Play). Time is the frame loop's unscaled time.
using System;
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        private AudioClip audioClip;
        private float audioVolume = 1f;
        private float audioPitch = 1f;
        private bool audioLoop;
        private bool audioMute;
        private bool audioPlayOnAwake = true;
        private AudioMixerGroup mixerGroup;

        // Playback state: [NonSerialized] so a copy made by Instantiate starts silent.
        [NonSerialized] private bool playing;
        [NonSerialized] private bool paused;
        [NonSerialized] private float startTime;
        [NonSerialized] private float pausedAt;
        [NonSerialized] private float oneShotEnd = float.NegativeInfinity;

        public AudioClip clip
        {
            get { return audioClip; }
            set { audioClip = value; }
        }

        public float volume
        {
            get { return audioVolume; }
            set { audioVolume = Mathf.Clamp01(value); }
        }

        public float pitch
        {
            get { return audioPitch; }
            set { audioPitch = value; }
        }

        public bool loop
        {
            get { return audioLoop; }
            set { audioLoop = value; }
        }

        public bool mute
        {
            get { return audioMute; }
            set { audioMute = value; }
        }

        public bool playOnAwake
        {
            get { return audioPlayOnAwake; }
            set { audioPlayOnAwake = value; }
        }

        public AudioMixerGroup outputAudioMixerGroup
        {
            get { return mixerGroup; }
            set { mixerGroup = value; }
        }

        private static float Now { get { return Time.unscaledTime; } }

        private float Elapsed { get { return ((paused ? pausedAt : Now) - startTime) * Math.Abs(audioPitch); } }

        private bool ClipRunning
        {
            get
            {
                if (!playing || audioClip == null)
                    return false;
                return audioLoop || Elapsed <= audioClip.length;
            }
        }

        public bool isPlaying
        {
            get
            {
                if (!isActiveAndEnabled)
                    return false;
                return (ClipRunning && !paused) || Now <= oneShotEnd;
            }
        }

        /// <summary>Seconds into the clip.</summary>
        public float time
        {
            get
            {
                if (!playing || audioClip == null || audioClip.length <= 0f)
                    return 0f;
                var t = Elapsed;
                return audioLoop ? t % audioClip.length : Mathf.Min(t, audioClip.length);
            }
            set
            {
                var at = (paused ? pausedAt : Now) - value / Math.Max(Math.Abs(audioPitch), 1e-6f);
                startTime = at;
            }
        }

        public void Play()
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            playing = audioClip != null;
            paused = false;
            startTime = Now;
        }

        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null || !isActiveAndEnabled)
                return;
            // The end time uses the pitch at the moment of this call, so a later pitch change does
            // not move it, whereas in Unity a one-shot that is still playing follows the source's
            // pitch.
            var end = Now + clip.length / Math.Max(Math.Abs(audioPitch), 1e-6f);
            if (end > oneShotEnd)
                oneShotEnd = end;
        }

        public void Stop()
        {
            playing = false;
            paused = false;
            oneShotEnd = float.NegativeInfinity;
        }

        public void Pause()
        {
            if (!playing || paused)
                return;
            paused = true;
            pausedAt = Now;
        }

        public void UnPause()
        {
            if (!paused)
                return;
            startTime += Now - pausedAt;
            paused = false;
        }

        private void OnEnable()
        {
            if (audioPlayOnAwake && audioClip != null)
                Play();
        }

        private void OnDisable() { Stop(); }
    }
}
