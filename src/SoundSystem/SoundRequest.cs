/*
 * Holds the settings of one sound to play: clip, world position, delay, priority with weighting,
 * and the restart wait. Most setters clamp their input, so out-of-range values are pulled into
 * range rather than rejected.
 */
using SeltaVel.Modding.Types;
using UnityEngine;

namespace SeltaVel.Effects.SoundSystem
{
    public class SoundRequest
    {
        private float _minDistance;
        private float _pitch;
        private float _priorityWeighting;
        private float _volume;

        /// <summary>
        /// Requests sharing one regulator also share its player slots, which AdvSoundManager checks
        /// before using a free player.
        /// </summary>
        public SoundEventRegulator Regulator { get; set; }

        /// <summary>
        /// A value above 0 makes the wrapper restartable, so a playing copy can be taken over once
        /// it has played this long.
        /// </summary>
        public float TimeBeforeRestartCanBePerformed { get; set; }

        public SoundRequest(IAudioClip clipDefinition, Vector3 gameWorldPositionOfSound)
        {
            ClipDefinition = clipDefinition;

            GameWorldPositionOfSound = gameWorldPositionOfSound;

            MinDistance = 5f;
            Volume = 1f;
            Pitch = 1f;
            Priority = SoundPriority.NiceToHave;
            PriorityWeighting = 1f;
            DelayInRequest = 0f;

            // Reads the clip here, so the constructor needs a non-null clip definition.
            TimeBeforeRestartCanBePerformed = ClipDefinition.TimeBeforeRestartCanBePerformed;
        }

        public float Pitch
        {
            get { return _pitch; }
            set { _pitch = Mathf.Clamp(value, 0.1f, 10f); }
        }

        public float MinDistance
        {
            get { return _minDistance; }
            set { _minDistance = Mathf.Clamp(value, 0f, 99999f); }
        }

        public float Volume
        {
            get { return _volume; }
            set { _volume = Mathf.Clamp(value, 0f, 1f); }
        }

        public IAudioClip ClipDefinition { get; }

        public SoundPriority Priority { get; set; }

        public float PriorityWeighting
        {
            get { return _priorityWeighting; }
            // Clamped to 0.01 to 100; the wrapper multiplies it into Priority, so 2 doubles a
            // request's rank in its tier.
            set { _priorityWeighting = Mathf.Clamp(value, 0.01f, 100f); }
        }

        public Vector3 GameWorldPositionOfSound { get; set; }

        /// <summary>
        /// Added to the request time by TimeToPlayAt, so a later start is also a later due time.
        /// </summary>
        public float DelayInRequest { get; set; }
    }
}
