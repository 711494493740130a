/*
 * Plays sound effects, background music and pooled looping sounds, all looked up in the
 * inspector-filled audioClips table by their Sound value. One-shot effects use two shared
 * AudioSources, a general one and one for fish eating. Background music uses two sources that
 * share one clip, so that a track with a loopAfterSec can start again on the second source before
 * the first has finished. Each looping sound gets its own AudioController, reused from a pool or
 * added as a child object. Start applies the configured volumes and starts the Lobby music, so all
 * four sources must be assigned before then.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using BranoVex.Util;
using Calleza.Enums;
using EatMe.Character;
using EatMe.Scripts.Util;

namespace BranoVex.Audio
{
    public class AudioService : MonoSingleton<AudioService>
    {
        public AudioClipData[] audioClips;
        public AudioMixerData[] audioMixers;

        public AudioSource audioSourceSFX;
        public AudioSource audioSourceSFXFishEat;

        public AudioSource audioSourceBG1;
        public AudioSource audioSourceBG2;

        private bool mute;
        /// <summary>
        /// Holds the source used by the last PlaySoundFx or PlayRandomEatSound call.
        /// IsSoundEffectPlaying reads it, so it stays null until one of those has run.
        /// </summary>
        private AudioSource currentAudioSourceSFX;
        private AudioClipData audioClipDataFX;
        private AudioClipData audioClipDataBG;
        List<AudioController> audios;

        /// <summary>
        /// Caches every audioClips entry tagged with lastFishSound; the list is rebuilt only when a
        /// different eat sound is requested.
        /// </summary>
        private List<AudioClipData> fishEatSoundList = new List<AudioClipData>();
        private AudioClip randomClip;
        private Sound lastFishSound;

        /// <summary>
        /// Handle of the running alternation coroutine, kept so PlaySoundBGLoop can stop it before
        /// starting a new track.
        /// </summary>
        private Coroutine playBGSoundCoroutine;

        protected override void Awake()
        {
            base.Awake();
            audios = new List<AudioController>();
        }

        /// <summary>
        /// Returns the group of the first audioMixers entry with this type; later entries with the
        /// same type are never reached.
        /// </summary>
        private AudioMixerGroup GetAudioMixerGroup(AudioMixerType mixerType)
        {
            var mixerData = audioMixers.FirstOrDefault<AudioMixerData>(mixer => mixer.mixerType == mixerType);
            return mixerData.mixerGroup;
        }

        public void PlaySoundFx(Sound soundClip, bool isFishEatingSound = false)
        {
            // First throws InvalidOperationException when no entry carries the sound, so every
            // Sound that is played must appear in audioClips.
            audioClipDataFX = audioClips.First<AudioClipData>(a => a.sound == soundClip);
            currentAudioSourceSFX = isFishEatingSound ? audioSourceSFXFishEat : audioSourceSFX;
            currentAudioSourceSFX.clip = audioClipDataFX.audioClip;
            currentAudioSourceSFX.outputAudioMixerGroup = GetAudioMixerGroup(audioClipDataFX.mixerType);
            // PlayOneShot lets overlapping effects on the same source sound together. The clip is
            // still assigned because IsSoundEffectPlaying compares against it.
            currentAudioSourceSFX.PlayOneShot(audioClipDataFX.audioClip);
        }

        /// <summary>
        /// Algea, Myself and Poop each play one fixed effect, Fish picks a random variant by the
        /// eater's type, and None or unlisted values play nothing. Octopus and Crab share
        /// CrabEatFish.
        /// </summary>
        public void PlaySoundFxForEating(FoodType foodType, FishType fishType)
        {
            switch (foodType)
            {
                case FoodType.Algea:
                    PlaySoundFx(Sound.EatFood);
                    break;
                case FoodType.Fish:
                    switch (fishType)
                    {
                        case FishType.Piranha:
                            PlayRandomEatSound(Sound.PiranhaEatFish);
                            break;
                        case FishType.Shark:
                            PlayRandomEatSound(Sound.SharkEatFish);
                            break;
                        case FishType.PufferFish:
                            PlayRandomEatSound(Sound.PufferEatFish);
                            break;
                        case FishType.Octopus:
                            PlayRandomEatSound(Sound.CrabEatFish);
                            break;
                        case FishType.BlueWhale:
                            PlayRandomEatSound(Sound.BlueWhaleEatFish);
                            break;
                        case FishType.Seahorse:
                            PlayRandomEatSound(Sound.NarwhalEatFish);
                            break;
                        case FishType.Turtle:
                            PlayRandomEatSound(Sound.WarlusEatFish);
                            break;
                        case FishType.Angler:
                            PlayRandomEatSound(Sound.AnglerEatFish);
                            break;
                        case FishType.Crab:
                            PlayRandomEatSound(Sound.CrabEatFish);
                            break;
                        default:
                            break;
                    }
                    break;
                case FoodType.Myself:
                    PlaySoundFx(Sound.FishMerge);
                    break;
                case FoodType.Poop:
                    PlaySoundFx(Sound.EatEgg);
                    break;
                case FoodType.None:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Picks uniformly among all entries tagged with the sound. For example, three entries
        /// tagged SharkEatFish each have a one-in-three chance.
        /// </summary>
        private void PlayRandomEatSound(Sound fishEatSound)
        {
            if (lastFishSound != fishEatSound)
            {
                fishEatSoundList = audioClips.Where<AudioClipData>(a => a.sound == fishEatSound).ToList<AudioClipData>();
                lastFishSound = fishEatSound;
            }

            currentAudioSourceSFX = audioSourceSFXFishEat;
            // Range with int arguments excludes the upper bound, so the index runs from 0 to
            // Count-1; at least one entry must carry the sound.
            randomClip = fishEatSoundList[UnityEngine.Random.Range(0, fishEatSoundList.Count)].audioClip;
            currentAudioSourceSFX.clip = randomClip;
            currentAudioSourceSFX.outputAudioMixerGroup = GetAudioMixerGroup(audioClipDataFX.mixerType);
            currentAudioSourceSFX.PlayOneShot(randomClip);
        }

        /// <summary>
        /// Restarts background music from scratch. When loopAfterSec is 0, BG1 loops natively. When
        /// it is positive, looping is off and the coroutine starts the other source every
        /// loopAfterSec. For example, with 30, BG2 starts at 30 s and BG1 again at 60 s.
        /// </summary>
        public void PlaySoundBGLoop(Sound soundClip)
        {
            audioClipDataBG = audioClips.First<AudioClipData>(a => a.sound == soundClip);

            audioSourceBG1.Stop();
            audioSourceBG2.Stop();

            // Stops the old timer first so the previous track's interval cannot trigger the new
            // clip off schedule.
            if (playBGSoundCoroutine != null)
            {
                StopCoroutine(playBGSoundCoroutine);
                playBGSoundCoroutine = null;
            }

            float loopAfterTime = audioClipDataBG.loopAfterSec;
            audioSourceBG2.clip = audioSourceBG1.clip = audioClipDataBG.audioClip;
            // A negative loopAfterSec turns looping off and starts no coroutine, so the track
            // plays once.
            audioSourceBG1.loop = audioSourceBG2.loop = (loopAfterTime == 0f);
            audioSourceBG1.Play();

            if (loopAfterTime > 0f && playBGSoundCoroutine == null)
            {
                playBGSoundCoroutine = StartCoroutine(PlayBGSoundWithDelay(loopAfterTime));
            }
        }

        void Start()
        {
            SetVolumeBG(EatMe.Config.ConfigService.Instance.GetConfigFloat(EatMe.Config.ConfigNames.DEFAULT_MUSIC_VOLUME));
            SetVolumeSFX(EatMe.Config.ConfigService.Instance.GetConfigFloat(EatMe.Config.ConfigNames.DEFAULT_SOUND_VOLUME));
            PlaySoundBGLoop(Sound.Lobby);
        }

        /// <summary>
        /// Runs until PlaySoundBGLoop stops it. It starts with BG2 because BG1 is already playing,
        /// then swaps sources by comparing instance IDs after each wait.
        /// </summary>
        private IEnumerator PlayBGSoundWithDelay(float delayTimeSeconds)
        {
            AudioSource currentSource = audioSourceBG2;
            while (true)
            {
                yield return new WaitForSeconds(delayTimeSeconds);
                currentSource.Play();
                currentSource = currentSource.GetInstanceID() == audioSourceBG1.GetInstanceID() ? audioSourceBG2 : audioSourceBG1;
            }
        }

        public void SetVolumeSFX(float volume)
        {
            audioSourceSFX.volume = volume;
            audioSourceSFXFishEat.volume = volume;
        }

        public void SetVolumeBG(float volume)
        {
            audioSourceBG1.volume = volume;
            audioSourceBG2.volume = volume;
        }

        public void MuteAllSound(bool mute)
        {
            audioSourceBG1.mute = mute;
            audioSourceBG2.mute = mute;
            audioSourceSFX.mute = mute;
            audioSourceSFXFishEat.mute = mute;
        }

        public bool IsSoundEffectPlaying(Sound soundClip)
        {
            AudioClip clipToCheck = audioClips.First<AudioClipData>(a => a.sound == soundClip).audioClip;

            // Only checks the last-used effect source, so an effect playing on the other source is
            // not seen.
            return (currentAudioSourceSFX.clip.GetInstanceID() == clipToCheck.GetInstanceID()
                && currentAudioSourceSFX.isPlaying);
        }

        public bool IsBackgroundMusicPlaying(Sound soundClip)
        {
            audioClipDataBG = audioClips.First<AudioClipData>(a => a.sound == soundClip);
            // Only BG1's clip is compared because both sources always share the same clip. This
            // call also overwrites audioClipDataBG.
            return (audioSourceBG1.clip.GetInstanceID() == audioClipDataBG.audioClip.GetInstanceID()
                && (audioSourceBG1.isPlaying || audioSourceBG2.isPlaying));
        }

        /// <summary>
        /// Swaps the clip on both sources and restarts whichever one is playing, preferring BG1.
        /// The coroutine is left running, so alternation keeps the previous track's interval.
        /// </summary>
        public void ChangeNormalAndDangerBGLoop(Sound soundClip)
        {
            audioClipDataBG = audioClips.First<AudioClipData>(a => a.sound == soundClip);

            AudioSource bgSourceToPlay = ((audioSourceBG1.isPlaying) ? audioSourceBG1 : audioSourceBG2);
            audioSourceBG2.clip = audioSourceBG1.clip = audioClipDataBG.audioClip;
            bgSourceToPlay.Play();
        }


        /// <summary>
        /// Reuses the first controller that is not playing; otherwise it adds a new child
        /// controller and keeps it in the pool for later calls.
        /// </summary>
        private AudioController GetEnableAudio()
        {
            AudioController audio = audios.FirstOrDefault<AudioController>(sound => sound.isAudioPlaying == false);

            if (audio == null)
            {
                audio = gameObject.AddChild<AudioController>();
                audios.Add(audio);
            }

            return audio;
        }

        public AudioController GetAudioBySoundClip(Sound soundClip)
        {
            if (audios.Count > 0)
            {
                // Matches on soundClipId, which PlaySound passes to Play as the Sound's int value.
                return audios.FirstOrDefault<AudioController>(sound => sound.soundClipId == (int)soundClip);
            }

            return null;
        }

        private bool IsLoopSoundPlaying(Sound soundClip)
        {
            AudioController audio = GetAudioBySoundClip(soundClip);
            if (audio != null)
            {
                return audio.isAudioPlaying;
            }

            return false;
        }
        private void PlaySound(Sound soundClip, bool loop, float time = 0, float speed = 1, float volume = 1)
        {
            AudioClipData audioData = audioClips.First<AudioClipData>(a => a.sound == soundClip);

            AudioController audio = GetEnableAudio();
            audio.Play((int)soundClip, audioData.audioClip, loop, time, speed, EatMe.Config.ConfigService.Instance.GetConfigFloat(EatMe.Config.ConfigNames.DEFAULT_SOUND_VOLUME));
        }

        public void PlaySound(Sound soundClip)
        {
            PlaySound(soundClip, false);
        }

        public void PlayLoopSound(Sound soundClip, float time = 0, float speed = 1, float volume = 1)
        {
            // When the sound is already playing, only its volume changes; time and speed apply
            // only when it starts.
            if (!IsLoopSoundPlaying(soundClip))
            {
                PlaySound(soundClip, true, time, speed, volume);
            }
            else
            {
                GetAudioBySoundClip(soundClip).SetVolume(volume);
            }
        }

        public void StopLoopSound(Sound soundClip)
        {
            AudioController audio = GetAudioBySoundClip(soundClip);
            if (audio != null)
            {
                // Stops only the first controller found for the sound.
                audio.Stop();
            }
        }
    }
}
