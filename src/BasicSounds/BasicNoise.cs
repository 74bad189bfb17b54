/*
 * Plays one looping ambient clip per subclass and lets each subclass drive volume and pitch from
 * camera altitude. Start adds or reuses an AudioSource, asks the subclass for a clip through
 * SetClip, then starts playback. The subclass then writes Volume every frame, and each value
 * passes through _volumeTweaker before it reaches the source.
 */
using SeltaVel.Core.CSharp;
using SeltaVel.Core.Constants;
using SeltaVel.Core.Help;
using SeltaVel.Core.ResourceAccess;
using SeltaVel.Core.UniverseRepresentation;
using SeltaVel.Effects.SoundSystem;
using UnityEngine;

namespace SeltaVel.Effects.BasicSounds
{
    public abstract class BasicNoise : MonoBehaviour
    {
        public abstract bool UseSoundPitchMaintainer { get; }

        private readonly IRepetativeSoundTweaker _volumeTweaker = new RepetativeSoundTweak();

        private AudioSource _audioSource;

        protected abstract void SetClip();

        /// <summary>
        /// SetClip must run after _audioSource is assigned, because Clip and Pitch write straight
        /// to it.
        /// </summary>
        private void Start()
        {
            _audioSource = gameObject.EnsureComponent<AudioSource>();
            _audioSource.playOnAwake = true;
            _audioSource.loop = true;

            SetClip();

            _audioSource.Play();

            if (UseSoundPitchMaintainer)
                gameObject.EnsureComponent<SoundPitchMaintainer>();
        }

        /// <summary>
        /// Fades in over the first five seconds of play: at Time.time 2.5 this is 0.5, and from 5
        /// on it stays 1.
        /// </summary>
        protected float TimeFactor => Mathf.Clamp01(Time.time/5f);
            

        /// <summary>
        /// Falls back to altitude 0 while the camera position is not valid.
        /// </summary>
        protected float CameraAltitude => Get.CamData.GlobalPosition.Valid
            ? UniMath.GlobalPosition.GetAltitude(Get.CamData.GlobalPosition)
            : 0f;
            

        protected float Volume {
            get => _audioSource.volume;
            set => _audioSource.volume = _volumeTweaker.AdjustVolume(value);
        }

        protected float Pitch {
            get => _audioSource.pitch;
            set => _audioSource.pitch = value;
        }

        protected AudioClip Clip {
            get => _audioSource.clip;
            set => _audioSource.clip = value;
        }
    }
}
