/*
 * Scales down sounds that repeat by keeping an exponential running average of requested volumes
 * and subtracting it from each new request. The strength comes from the RepetativeNoiseReduction
 * audio option, where 0 switches the effect off. AdjustDistances works out a distance-based
 * volume, passes it through that average, and returns the ratio of the adjusted volume to the
 * ideal one.
 */
using SeltaVel.PlayerProfiles;
using UnityEngine;

namespace SeltaVel.Effects.SoundSystem
{
    public class RepetativeSoundTweak : IRepetativeSoundTweaker
    {
        /// <summary>
        /// ln(0.002), so the distance curve drops to 0.002 exactly at maxDistance.
        /// </summary>
        private static readonly float Log0002;
        private MAudio _audio;
        private float _rollingAverageRequest;

        static RepetativeSoundTweak()
        {
            Log0002 = Mathf.Log(0.002f);
        }

        public float AdjustVolume(float requestedVolume)
        {
            if (_audio == null)
            {
                _audio = ProfileManager.Instance.GetModule<MAudio>();
            }

            // Zero turns the effect off and clears the average, so turning it back on starts from
            // silence.
            if (_audio.RepetativeNoiseReduction == 0f)
            {
                _rollingAverageRequest = 0f;
                return requestedVolume;
            }

            float rollingWeight = 0.01f*_audio.RepetativeNoiseReduction;

            // E.g. RepetativeNoiseReduction 50 gives weight 0.5: from 0, a request of 1 moves the
            // average to 0.5 and returns 0.5; a second request of 1 moves it to 0.75 and returns
            // 0.25.
            _rollingAverageRequest = (1f - rollingWeight)*_rollingAverageRequest +
                                     rollingWeight*requestedVolume;

            float noiseAdjustedVolume = requestedVolume - _rollingAverageRequest;

            noiseAdjustedVolume = Mathf.Clamp01(noiseAdjustedVolume);

            return noiseAdjustedVolume;
        }

        public float AdjustDistances(float minDistance, float maxDistance, float listenerDistance)
        {
            float volumeAssigned = VolumeFromDistances(minDistance, maxDistance, listenerDistance);

            float noiseAdjustedVolume = AdjustVolume(volumeAssigned);

            float actualToIdealFactor = 0f;

            // Without this guard a zero ideal volume would divide by zero; the ratio is 0 then.
            if (volumeAssigned > 0)
            {
                actualToIdealFactor = noiseAdjustedVolume/volumeAssigned;
            }

            return actualToIdealFactor;
        }

        public float VolumeFromDistances(float minDistance, float maxDistance, float listenerDistance)
        {
            if (listenerDistance <= minDistance)
            {
                return 1f;
            }

            float k = Log0002/(maxDistance - minDistance);
            // Volume is 1 at minDistance and decays exponentially; e.g. min 5, max 1000, listener
            // at 502.5 gives exp(0.5·ln 0.002) ≈ 0.045.
            float volume = Mathf.Exp(k*Mathf.Max(listenerDistance - minDistance, 0f));

            return volume;
        }
    }
}
