/*
 * Shows underwater bubbles and a wake for a propeller, driven by a signed speed and the water
 * level. PostInit finds the child particle systems, sizes them, and runs Restart then Stop so
 * everything starts hidden with both flags false. Each update stops everything when the speed is
 * near zero or the propeller is not deep enough. Otherwise the bubbles keep running, and the wake
 * grows or shrinks over NbFramesWakeAnimation calls using a signed counter, with a 0.05 band
 * around FractionWake. The two display flags make the restart and stop helpers act only on changes
 * of state.
 */
using SeltaVel.Constructs;
using UnityEngine;

namespace SeltaVel.Core.Particles
{
    public class AdvancedPropellerEffects : AdvancedSpecialEffects<PropellerEffectConfig>
    {
        protected Transform _fullEffect = null;
        protected Transform _wakeEffect = null;

        protected ParticleEffectManager _bubblesEffect = null;
        protected ParticleEffectManager _bubblesAlternateEffect = null;
        protected ParticleEffectManager _wake1Effect = null;
        protected ParticleEffectManager _wake2Effect = null;

        /// <summary>
        /// True while the wake is shown. RestartWake and StopWake check it, so calling them every
        /// update does not restart the particles.
        /// </summary>
        protected bool _IsWakeDisplayed = false;
        protected bool _IsAlternateDisplayed = false;
        /// <summary>
        /// With NbFramesWakeAnimation 10, the counter is set to 10 to grow the wake or -10 to
        /// shrink it, and each update moves it one step toward 0.
        /// </summary>
        protected int _nbFramesToWakeDisplayHide = 0; //Positive to make appears, negative to make to hide

        protected virtual void LoadTransforms()
        {
            _fullEffect = transform.Find("Effect");
            if (null != _fullEffect)
            {
                _bubblesEffect = new ParticleEffectManager(_fullEffect.Find("Bubbles"), false);
                _bubblesAlternateEffect = new ParticleEffectManager(_fullEffect.Find("BubblesAlternate"), false);
                // Both wake systems are looked up under the Wake child.
                _wakeEffect = _fullEffect.Find("Wake");
                _wake1Effect = new ParticleEffectManager(_wakeEffect.Find("Propeller_Wake_A"), true);
                _wake2Effect = new ParticleEffectManager(_wakeEffect.Find("Propeller_Wake_B"), true);
            }
        }

        protected override void PostInit()
        {
            LoadTransforms();

            _fullEffect.localPosition = new Vector3(_fullEffect.localPosition.x, _fullEffect.localPosition.y, _effectConfig.EffectShift);

            _bubblesEffect?.Init(_effectConfig.EffectSize * 2f, _effectConfig.BubblesSizeFactor, _effectConfig.BubblesDensityFactor, _effectConfig.BubblesDuration);
            _bubblesAlternateEffect?.Init(_effectConfig.EffectSize * 2f, _effectConfig.BubblesSizeFactor, _effectConfig.BubblesDensityFactor, _effectConfig.BubblesDuration);

            // Wake
            _wake1Effect?.Init(_effectConfig.EffectSize * 2f, -1f, 1f, -1f);
            _wake2Effect?.Init(_effectConfig.EffectSize * 2f, -1f, 1f, -1f);
            // The negative z scale mirrors the wake along its local z. Width scales only x and y.
            _wakeEffect.localScale = new Vector3(_effectConfig.EffectSize * _effectConfig.EffectWidthFactor, _effectConfig.EffectSize * _effectConfig.EffectWidthFactor, -_effectConfig.EffectSize);
            // Restart sets both flags and activates the wake. Stop then clears them, stops the
            // particles and deactivates the wake object, which leaves a known hidden state.
            Restart();
            Stop();
        }

        public override void EmissionUpdate(float dt, bool isForwardFraction, float fraction, bool useSpecificColor, Color specificColor, float waterLevel = 0f)
        {
            // dt, isForwardFraction and the colour arguments are ignored, and the fraction is used
            // as the speed.
            TheEmissionUpdateToCall(dt, waterLevel, fraction);
        }

        public void TheEmissionUpdateToCall(float dt, float waterLevel, float speed)
        {
            // A speed near zero, of either sign, hides everything.
            if (Mathf.Abs(speed) <= 0.001f)
            {
                Stop();
            }
            else
            {
                // Positive when the propeller is below the water level. It must be more than 0.9
                // under the surface for anything to show.
                float distance = waterLevel - transform.position.y;
                if (distance > 0.9f)
                {
                    RestartAlternate();

                    bool forceNoUpdate = !MustWeUpdateEmission();

                    // Uses the absolute speed, so reversing also makes bubbles. For example,
                    // EffectSize 1 and speed -0.5 give 1.0, which is passed as the managers'
                    // fraction.
                    float size = _effectConfig.EffectSize * 2f * Mathf.Abs(speed);
                    _bubblesEffect?.EmissionUpdate(size, false, Color.clear, forceNoUpdate);
                    _bubblesAlternateEffect?.EmissionUpdate(size, false, Color.clear, forceNoUpdate);

                    // An animation in progress takes priority over the threshold checks below.
                    if (_nbFramesToWakeDisplayHide != 0)
                    {
                        float currentSizeWake = _effectConfig.EffectSize;
                        if (_nbFramesToWakeDisplayHide > 0)
                        {
                            RestartWake();
                            // With N = 10, counter values 10 down to 1 give scales of 0, 0.1 … 0.9
                            // of EffectSize. The first of these, at 0, is not applied because of
                            // the size check below.
                            currentSizeWake *= (float)(_effectConfig.NbFramesWakeAnimation - _nbFramesToWakeDisplayHide) / _effectConfig.NbFramesWakeAnimation;
                            _nbFramesToWakeDisplayHide--;
                        }
                        else
                        {
                            // Shrinking runs from the full size at counter -10 down to 0.1 at -1.
                            // The wake is then hidden when the counter reaches 0.
                            currentSizeWake *= (float)(-_nbFramesToWakeDisplayHide) / _effectConfig.NbFramesWakeAnimation;
                            _nbFramesToWakeDisplayHide++;
                            if (_nbFramesToWakeDisplayHide == 0)
                                StopWake();
                        }
                        // Near-zero sizes are skipped, so the wake is never scaled to zero.
                        if (currentSizeWake > 0.001f)
                            _wakeEffect.localScale = new Vector3(currentSizeWake * _effectConfig.EffectWidthFactor, currentSizeWake * _effectConfig.EffectWidthFactor, -currentSizeWake);
                    }
                    else if (speed < 0f)
                    {
                        // Reverse thrust hides the wake at once, with no animation.
                        StopWake();
                    }
                    else if (_IsWakeDisplayed)
                    {
                        // With FractionWake 0.5, a shown wake starts shrinking below 0.45, and a
                        // hidden one starts growing above 0.55.
                        if (speed < _effectConfig.FractionWake - 0.05f)
                            _nbFramesToWakeDisplayHide = -_effectConfig.NbFramesWakeAnimation;
                    }
                    else
                    {
                        if (speed > _effectConfig.FractionWake + 0.05f)
                            _nbFramesToWakeDisplayHide = _effectConfig.NbFramesWakeAnimation;
                    }
                }
                else
                {
                    // Too shallow, or above the water: everything is hidden.
                    Stop();
                }
            }
        }

        protected void RestartAlternate()
        {
            if (!_IsAlternateDisplayed)
            {
                _IsAlternateDisplayed = true;
                _bubblesEffect?.FullRestart(true);
                _bubblesAlternateEffect?.FullRestart(true);
            }
        }

        protected void RestartWake()
        {
            if (!_IsWakeDisplayed)
            {
                _IsWakeDisplayed = true;
                _wakeEffect.gameObject.SetActive(true);
                _wake1Effect?.FullRestart(false);
                _wake2Effect?.FullRestart(false);
            }
        }

        /// <summary>
        /// Shows the bubbles and the wake immediately, with no growth animation.
        /// </summary>
        public override void Restart()
        {
            base.Restart();
            RestartAlternate();
            RestartWake();
        }

        protected void StopAlternate()
        {
            if (_IsAlternateDisplayed)
            {
                _IsAlternateDisplayed = false;
                _bubblesEffect?.Stop(true);
                _bubblesAlternateEffect?.Stop(true);
            }
        }

        protected void StopWake()
        {
            if (_IsWakeDisplayed)
            {
                _IsWakeDisplayed = false;
                _wake1Effect?.Stop(false);
                _wake2Effect?.Stop(false);
                _wakeEffect.gameObject.SetActive(false);
            }
        }

        public override void Stop()
        {
            base.Stop();
            StopAlternate();
            StopWake();
        }

        /// <summary>
        /// Releases all four particle managers.
        /// </summary>
        protected override void OnDestroy()
        {
            _bubblesEffect?.Destroy();
            _bubblesAlternateEffect?.Destroy();
            _wake1Effect?.Destroy();
            _wake2Effect?.Destroy();
        }
    }
}
