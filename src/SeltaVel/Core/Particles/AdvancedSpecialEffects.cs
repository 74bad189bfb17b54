/*
 * Base component for configurable engine effects. Init stores the camera distance tracker, the
 * profile's performance options and the config cast to T, then calls the subclass's PostInit, so
 * that order is fixed. CheckBounds turns a raw fraction into 0..1, and MustWeUpdateEmission
 * throttles emission updates according to camera distance.
 */
using SeltaVel.Core.Logger;
using SeltaVel.Constructs;
using UnityEngine;
using SeltaVel.PlayerProfiles;

namespace SeltaVel.Core.Particles
{
    public abstract class AdvancedSpecialEffects<T> : MonoBehaviour, IAdvancedSpecialEffects where T : class, IEffectConfig 
    {
        protected CamDistance _camDistance = null;
        protected T _effectConfig;
        protected MPerformance _performanceOptions;
        protected int _nbFrameSinceLastEmissionUpdate = 0;

        protected const int MAX_NB_FRAMES_WITHOUT_EMISSION_UPDATE = 5;

        /// <summary>
        /// Exposes this component itself through the interface.
        /// </summary>
        public MonoBehaviour I
        {
            get
            {
                return this;
            }
        }

        public virtual void Awake()
        {
        }

        /// <summary>
        /// Runs the subclass's shift handling once at start.
        /// </summary>
        public virtual void Start()
        {
            OnShift();
        }

        public virtual void OnShift()
        {
        }

        public void Init(CamDistance camDistance, IEffectConfig effectConfig)
        {
            _camDistance = camDistance;
            _performanceOptions = ProfileManager.Instance.GetModule<MPerformance>();
            // The "as" cast yields null when the config is not a T, and PostInit then sees a null
            // config.
            _effectConfig = effectConfig as T;
            PostInit();
        }

        protected abstract void PostInit();

        public abstract void EmissionUpdate(float dt, bool isForwardFraction, float fraction, bool useSpecificColor, Color specificColor, float waterLevel = 0f);

        /// <summary>
        /// NaN or infinity is logged for admins and becomes 0; anything else is clamped to 0..1.
        /// </summary>
        protected float CheckBounds(float fraction)
        {
            if (float.IsNaN(fraction) || float.IsInfinity(fraction))
            {
                AdvLogger.LogError(string.Format("Fraction is out of bounds at {0}", fraction), LogOptions.AdminOnly);
                return 0f;
            }

            return Mathf.Clamp01(fraction);
        }
        protected bool MustWeUpdateEmission()
        {
            // Closer than LowLodDistance, every call updates. The counter is left untouched on
            // this path.
            if (_camDistance != null && _camDistance.Distance < _performanceOptions.LowLodDistance)
                return true;//Camera is too close, we update emission

            // Away from the camera, calls 1 to 5 return false and the sixth returns true and
            // resets the counter, so one call in six updates.
            _nbFrameSinceLastEmissionUpdate++;
            if (_nbFrameSinceLastEmissionUpdate > MAX_NB_FRAMES_WITHOUT_EMISSION_UPDATE)
            {
                _nbFrameSinceLastEmissionUpdate = 0;
                return true;
            }
            else //We skip this update
                return false;
        }

        public virtual void Restart()
        {
        }

        public virtual void Stop()
        {
        }

        protected abstract void OnDestroy();
    }
}
