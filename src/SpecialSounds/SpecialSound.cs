/*
 * Drives one looping AudioSource from noises offered each fixed step. Calls to NoiseHere during a
 * step compete, and the nearest source to the listener wins through SoundVars. RunFixedUpdate then
 * moves the object there and passes pitch and minimum distance through LerpedFloat fields. It
 * applies a Doppler factor, sets the volume via the repetition tweaker, and resets the vars for
 * the next step. Steps with no noise let the minimum distance drop, which ends up disabling the
 * source. The listener position and velocity are static, shared by all instances.
 */
using SeltaVel.Core.CSharp;
using SeltaVel.Core.Help;
using SeltaVel.Core.Logger;
using SeltaVel.Core.Maths;
using SeltaVel.Core.Timing;
using SeltaVel.Effects.SoundSystem;
using UnityEngine;

namespace SeltaVel.Effects.SpecialSounds
{
    public class SpecialSound : MonoBehaviour, ISpecialSound
    {
        public static Vector3 VelocityOfListener = Vector3.zero;
        public static Vector3 PositionOfListener = Vector3.zero;
        /// <summary>
        /// Both LerpedFloat fields are given the target from Vars at each step; the values read
        /// back drive the AudioSource.
        /// </summary>
        private readonly LerpedFloat _minimumDistanceToAssign = new LerpedFloat { LerpStrength = 0.1f };
        private readonly LerpedFloat _pitchToAssign = new LerpedFloat { LerpStrength = 0.1f };
        protected AudioSource OurAudioSource;
        private SoundVars Vars = new SoundVars();
        private IRepetativeSoundTweaker _volumeTweaker;

        private IRepetativeSoundTweaker VolumeTweaker
        {
            get { return _volumeTweaker ?? (_volumeTweaker = new RepetativeSoundTweak()); }
        }

        public Vector3 VelocityOfSource { get; set; }

        protected virtual void Awake()
        {
            transform.position = Vars.PositionOfSource;

            // The object starts at the vars' default position; Doppler is off on the AudioSource
            // because pitch is shifted by hand in RunFixedUpdate.
            OurAudioSource = gameObject.EnsureComponent<AudioSource>();
            OurAudioSource.loop = true;
            OurAudioSource.maxDistance = 1000;
            OurAudioSource.dopplerLevel = 0f;
            GameEvents.PrePreFixedUpdateEvent.RegWithEvent(RunFixedUpdate);
        }

        private void OnDestroy()
        {
            GameEvents.PrePreFixedUpdateEvent.UnregWithEvent(RunFixedUpdate);
        }

        public void SetNewClip(AudioClip theClip)
        {
            OurAudioSource.enabled = true;
            OurAudioSource.PlayLooped(theClip);
        }

        public bool NoiseHere(Vector3 p, float minDistance, float pitch = 1f)
        {
            if (!Aux.IsMainThread)
            {
                // Off the main thread this only logs; the request is still handled.
                AdvLogger.LogError(@"Noise requests should be made in Fixed Update of the main thread",
                    LogOptions.LogBoth | LogOptions.RequireUnityThread);
            }

            if (pitch <= 0)
            {
                return false;
            }

            pitch = Mathf.Clamp(pitch, 0.1f, 3f);

            // Minimum distances below 0.05 count as 0, and UpdateVolumes treats such a source as
            // out of range unless the listener is right on it.
            if (minDistance < 0.05f)
            {
                minDistance = 0f;
            }

            // Squared distances are enough here, since they are only compared with each other
            // within one step.
            float dist = (p - PositionOfListener).sqrMagnitude;

            if (dist < Vars.SmallestSquareDistanceToSource) //quick check
            {
                Vars.BetterSource(dist, minDistance, pitch, p);
                return true;
            }

            return false;
        }

        private void Update()
        {
            if (Time.timeScale == 0)
            {
                // When time is frozen, the minimum distance is forced to 0 and the volume updated,
                // which disables the source unless the listener sits on it.
                _minimumDistanceToAssign.Value = 0f;
                UpdateVolumes(_minimumDistanceToAssign.Value, Vars.PositionOfSource);
            }
        }

        private void RunFixedUpdate(ITimeStep dt)
        {
            //if we have no noise from a fixed to update, simply asume that the source is not here and update our volume.

            transform.position = Vars.PositionOfSource;

            _pitchToAssign.Value = Vars.PitchToAssign;
            _minimumDistanceToAssign.Value = Vars.MinimumDistanceToAssign;

            if (UseDoppler)
            {
                // Pitch is scaled by timeScale capped at 1, so slow motion lowers it and speed-ups
                // do not raise it; Max keeps it from going negative.
                OurAudioSource.pitch = Mathf.Max(0f, _pitchToAssign.Value*
                                                     PitchModifierForDoppler(Vars.PositionOfSource, VelocityOfSource)*
                                                     Mathf.Min(Time.timeScale, 1f));
            }
            else
            {
                OurAudioSource.pitch = Mathf.Max(0f, _pitchToAssign.Value*Mathf.Min(Time.timeScale, 1f));
            }

            UpdateVolumes(_minimumDistanceToAssign.Value, Vars.PositionOfSource);

            // Must come after UpdateVolumes, since it clears the step's values; the next step then
            // starts with no source.
            Vars.ValuesAssigned(_minimumDistanceToAssign.Value < 0.1f);
        }

        public virtual bool UseDoppler
        {
            get { return true; }
        }

        private void UpdateVolumes(float minDistance, Vector3 positionOfSource)
        {
            float distanceToSource = (PositionOfListener - positionOfSource).magnitude;

            // A source farther than ten times its minimum distance is switched off; e.g. min 5
            // goes silent past 50.
            if (distanceToSource > minDistance*10) //sources outside of decent audible range are ignored
            {
                OurAudioSource.enabled = false;
                // Feeding 0 keeps the running average decaying while silent, so the sound returns
                // near full volume.
                VolumeTweaker.AdjustVolume(0f);
                OurAudioSource.minDistance = minDistance;
                return;
            }

            float volume = VolumeTweaker.AdjustDistances(minDistance, OurAudioSource.maxDistance, distanceToSource);
            // Volume ramps over the first 5 s of Time.time; at 2.5 s it is half.
            OurAudioSource.volume = Mathf.Clamp01(Time.time/5) * volume; //fade in
            OurAudioSource.minDistance = minDistance;
            OurAudioSource.enabled = true;
        }

        public static float PitchModifierForDoppler(Vector3 position, Vector3 velocityVector)
        {
            // Relative velocity is the listener's minus the source's, projected on the
            // listener-to-source direction; e.g. a source closing at 34 gives 1 + 34/340 = 1.1.
            Vector3 relativeVelocity = VelocityOfListener - velocityVector;
            var dotProduct = Vector3.Dot(relativeVelocity, (position - PositionOfListener).normalized);
            return 1f + dotProduct/340f;
        }
    }
}
