/*
 * A particle flame whose emission, lifetime, particle count and colour follow a fraction in three
 * bands. Below FlameRatio, emission is off. Between FlameRatio and FlameMaxRatio, everything is
 * scaled by a smootherstep level that also fades the alpha. Above FlameMaxRatio, the baseline
 * values are used and the colour is brightened toward white. The last fraction and colour are
 * cached per band, so unchanged inputs are not recomputed or reassigned to the wrapper.
 */
using System.Threading;
using SeltaVel.Core.Logger;
using UnityEngine;

namespace SeltaVel.Core.Particles
{
    public class FlameParticleEffectManager : ParticleEffectManager
    {
        protected override bool SwapInFixedAlpha
        {
            get => false;
        }

        /// <summary>
        /// The default 0.4 is always replaced by the constructor.
        /// </summary>
        protected float _flameRatio = 0.4f;
        public float FlameRatio
        {
            get
            {
                return _flameRatio;
            }
        }

        protected float _flameMaxRatio = 0.4f;
        public float FlameMaxRatio
        {
            get
            {
                return _flameMaxRatio;
            }
        }

        protected Color _previousFlameColor = Color.clear;

        protected float previousAfterburnerFraction = 0f;
        protected float previousNonAfterburnerFraction = 0f;
        protected Color _previousAfterburnerFlameColor = Color.clear;
        protected Color _previousNonAfterburnerFlameColor = Color.clear;
        protected float _previousLevel = 0f;

        public FlameParticleEffectManager(Transform transform, float flameRatio, float flameMaxRatio)
            : base(transform, false)
        {
            _flameRatio = flameRatio;
            _flameMaxRatio = flameMaxRatio;
        }

        /// <summary>
        /// Scales the baseline lifetime and maximum particle count, and each call multiplies them
        /// again. For example, 0.5 s and 100 particles with multiplier 2 become 1.0 s and 200.
        /// </summary>
        public void PostInit(float lengthMultiplier)
        {
            if (!IsActive)
                return;

            _initialLifeTime *= lengthMultiplier;
            _initialMaxParticles = (int)(_initialMaxParticles * lengthMultiplier);
        }

        public override void EmissionUpdate(float fraction, bool useSpecificColor, Color color, bool forceNoUpdate = false)
        {
            // An out-of-range fraction is only logged; the code below goes on with the unchanged
            // value.
            if (float.IsNaN(fraction) || float.IsInfinity(fraction) || fraction > 1f || fraction < 0f)
            {
                AdvLogger.LogError(string.Format("Fraction is out of bounds at {0}", fraction), LogOptions.AdminOnly);
            }

            if (!IsActive)
                return;
            // When told not to update, all settings are left as they are, but the emitting count
            // below still runs.
            if (!forceNoUpdate)
            {
                if (fraction < FlameRatio)
                {
                    if (PSW.EnableEmission)
                        PSW.EnableEmission = false;
                }
                else if (fraction > FlameMaxRatio)
                {
                    if (!PSW.EnableEmission)
                        PSW.EnableEmission = true;
                    if (PSW.Lifetime != _initialLifeTime)
                        PSW.Lifetime = _initialLifeTime;
                    PSW.EmissionRate = _initialEmissionRate;
                    if (PSW.MaxParticles != _initialMaxParticles)
                        PSW.MaxParticles = _initialMaxParticles;

                    if (previousAfterburnerFraction != fraction)
                    {
                        previousAfterburnerFraction = fraction;
                        // ratio runs from 0 at FlameMaxRatio to 0.5 at fraction 1. For example,
                        // FlameMaxRatio 0.6 and fraction 0.8 give 0.25, so a red of 0.4 becomes
                        // 0.4 + 0.6 × 0.25 = 0.55. Alpha is kept.
                        float ratio = (fraction - FlameMaxRatio) / (1f - FlameMaxRatio) / 2f;
                        _previousAfterburnerFlameColor = new Color(
                            Mathf.Clamp01(_initialColor.r + (1f - _initialColor.r) * ratio),
                            Mathf.Clamp01(_initialColor.g + (1f - _initialColor.g) * ratio),
                            Mathf.Clamp01(_initialColor.b + (1f - _initialColor.b) * ratio),
                            _initialColor.a);
                    }

                    // The colour is pushed to the wrapper only when it changed.
                    if (_previousFlameColor != _previousAfterburnerFlameColor)
                    {
                        _previousFlameColor = _previousAfterburnerFlameColor;
                        PSW.Color = _previousFlameColor;
                    }
                }
                else
                {
                    if (!PSW.EnableEmission)
                        PSW.EnableEmission = true;

                    if (previousNonAfterburnerFraction != fraction)
                    {
                        previousNonAfterburnerFraction = fraction;
                        // t spans the band from 0 to 1 and is fed through smootherstep. For
                        // example, FlameRatio 0.4, FlameMaxRatio 0.6 and fraction 0.5 give t 0.5
                        // and level 0.5, which halves the lifetime, the particle count and the
                        // alpha.
                        float t = (fraction - FlameRatio) / (FlameMaxRatio - FlameRatio);
                        float t3 = t * t * t;
                        _previousLevel = 6f * t * t * t3 - 15f * t * t3 + 10f * t3;
                        _previousNonAfterburnerFlameColor = new Color(_initialColor.r, _initialColor.g, _initialColor.b, _initialColor.a * _previousLevel);
                    }

                    // Lifetime and particle count are recomputed on every call from the cached
                    // level.
                    float newLifeTime = _initialLifeTime * _previousLevel;
                    if (PSW.Lifetime != newLifeTime)
                        PSW.Lifetime = newLifeTime;
                    PSW.EmissionRate = _initialEmissionRate;
                    // The cast truncates, so a level of 0.5 with 15 particles gives 7.
                    int newMaxParticles = (int)(_initialMaxParticles * _previousLevel);
                    if (PSW.MaxParticles != newMaxParticles)
                        PSW.MaxParticles = newMaxParticles;

                    if (_previousFlameColor != _previousNonAfterburnerFlameColor)
                    {
                        _previousFlameColor = _previousNonAfterburnerFlameColor;
                        PSW.Color = _previousFlameColor;
                    }
                }
            }

            // Emitting managers are counted on the base's per-frame counter with an atomic
            // increment.
            if (PSW.EnableEmission)
                Interlocked.Increment(ref _nbParticlesManagerThisFrame);
        }
    }
}
