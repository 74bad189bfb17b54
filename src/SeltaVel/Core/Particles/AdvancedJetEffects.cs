/*
 * Drives the visual parts of a jet engine from one throttle-like fraction: a flame mesh, flame
 * particles, smoke particles, an engine light and a trail. JetEffectConfig holds the sizing
 * values. LoadTransforms finds child objects by name, then PostInit sizes each part and enables or
 * disables it from the config, so the base Init must run before EmissionUpdate, Restart or Stop.
 * Each EmissionUpdate sanitises the fraction, stretches the mesh and fades its tint, feeds the
 * particle managers, eases the light intensity and sets the trail time. A part that was not found
 * or was disabled leaves its field null and is skipped.
 */
using SeltaVel.Effects.Regulation.Trails;
using SeltaVel.Constructs;
using UnityEngine;

namespace SeltaVel.Core.Particles
{
    /// <summary>
    /// Sizing values for one jet engine's effects, read by AdvancedJetEffects during PostInit and
    /// on every emission update.
    /// </summary>
    public class JetEffectConfig : IEffectConfig
    {
        public float EffectSize { get; set; }
        public float LightShift { get; set; }
        public float FlameShift { get; set; }
        public float FlameLengthAdded { get; set; }
        public float FlameLengthMultiplier { get; set; }
        public float FlameRatio { get; set; }
        public float FlameMaxRatio { get; set; }
        public float SmokeDensityFactor { get; set; }
        public float SmokeSizeFactor { get; set; }
        public float SmokeDuration { get; set; }
        public float TrailThickness { get; set; }

        public JetEffectConfig(
            float effectSize, float lightShift, float flameShift, float flameLengthAdded, float flameLengthMultiplier,
            float flameRatio, float flameMaxRatio,
            float smokeDensityFactor, float smokeSizeFactor, float smokeDuration,
            float trailThickness)
        {
            // The size is stored doubled, so passing 1 makes every reader see 2. Smoke doubles it
            // again in PostInit, giving 4 times the passed value.
            EffectSize = effectSize * 2f;
            LightShift = lightShift;
            FlameShift = flameShift;
            FlameLengthAdded = flameLengthAdded;
            FlameLengthMultiplier = flameLengthMultiplier;
            FlameRatio = flameRatio;
            FlameMaxRatio = flameMaxRatio;
            SmokeDensityFactor = smokeDensityFactor;
            SmokeSizeFactor = smokeSizeFactor;
            SmokeDuration = smokeDuration;
            TrailThickness = trailThickness;
        }
    }

    public class AdvancedJetEffects : AdvancedSpecialEffects<JetEffectConfig>, IAdvancedJetEffects
    {
        protected Transform _effectsTranform = null;
        protected Transform _flameTransform = null;
        protected MeshRenderer _flameMeshRenderer = null;
        protected Material _flameMaterial = null;
        protected FlameParticleEffectManager _flameEffect = null;
        protected Light _engineLight = null;
        protected ParticleEffectManager _smokeEffect = null;
        protected TrailWrapper _trail = null;

        /// <summary>
        /// Stays -1 until PostInit looks up the _TintColor property id, which happens only when the
        /// flame mesh is used.
        /// </summary>
        protected int _flameColorProperty = -1;
        protected Color _flameInitialColor = Color.clear;
        /// <summary>
        /// The light's authored intensity, captured in PostInit so EmissionUpdate can scale back up
        /// to it.
        /// </summary>
        private float _initialLightIntensity = 0f;

        /// <summary>
        /// True only after PostInit has taken the material, which needs a flame mesh renderer and a
        /// positive FlameLengthMultiplier.
        /// </summary>
        public bool IsFlameMeshExists
        {
            get
            {
                return null != _flameMaterial;
            }
        }
        public bool IsTrailExists
        {
            get
            {
                return _trail != null;
            }
        }
        /// <summary>
        /// Also false while EnableLight(false) has switched the light off, so EmissionUpdate and
        /// Stop leave its intensity alone in that state.
        /// </summary>
        public bool IsEngineLightExists
        {
            get
            {
                return null != _engineLight && _engineLight.enabled;
            }
        }

        /// <summary>
        /// Besides the base behaviour, clears the trail line when a trail wrapper was created.
        /// Start also reaches this through the base class.
        /// </summary>
        public override void OnShift()
        {
            base.OnShift();

            if (IsTrailExists)
            {
                _trail.ClearLine();
            }
        }
        
        /// <summary>
        /// Reading renderer.material gives this component its own material instance, so that
        /// instance is destroyed here along with both particle managers.
        /// </summary>
        protected override void OnDestroy()
        {
            if (null != _flameMaterial)
            {
                Destroy(_flameMaterial);
                _flameMaterial = null;
            }

            _flameEffect?.Destroy();
            _smokeEffect?.Destroy();
        }

        protected virtual void LoadTransforms()
        {
            // An "Effects" child is required; the later lookups all search beneath it.
            _effectsTranform = transform.Find("Effects");

            _flameTransform = _effectsTranform.Find("Flames");
            if (null != _flameTransform)
            {
                Transform tmpFlTr = _flameTransform.Find("Flames mesh");
                if (null != tmpFlTr)
                    _flameMeshRenderer = tmpFlTr.GetComponent<MeshRenderer>();
                // The flame particle manager exists only when a Flames child is found. It receives
                // the two ratios that gate its emission.
                _flameEffect = new FlameParticleEffectManager(_flameTransform.Find("Flames PS"), _effectConfig.FlameRatio, _effectConfig.FlameMaxRatio);
            }

            var tmpTr = _effectsTranform.Find("Engine light");
            if (null != tmpTr)
                _engineLight = tmpTr.GetComponent<Light>();

            // The smoke manager is created whether or not a Smoke child is found.
            _smokeEffect = new ParticleEffectManager(_effectsTranform.Find("Smoke"), false);
        }

        protected override void PostInit()
        {
            LoadTransforms();

            //Engine flame
            if (null != _flameMeshRenderer)
            {
                // A multiplier of 0 or less disables the mesh and never fetches the material, so
                // IsFlameMeshExists stays false.
                if (_effectConfig.FlameLengthMultiplier > 0f)
                {
                    _flameMeshRenderer.enabled = true;
                    // The guard stops a repeated PostInit from creating another material instance.
                    if (null == _flameMaterial)
                        _flameMaterial = _flameMeshRenderer.material;
                    _flameColorProperty = Shader.PropertyToID("_TintColor");
                    _flameInitialColor = _flameMaterial.GetColor(_flameColorProperty);//our shader use _TintColor
                }
                else
                {
                    _flameMeshRenderer.enabled = false;
                }
            }

            if (_effectConfig.FlameLengthMultiplier > 0f)
            {
                // Lifetime and maximum particle count are then multiplied by the length multiplier
                // through the manager's PostInit.
                _flameEffect?.Init(_effectConfig.EffectSize, 1f, 1f, -1f);
                // PostInit
                _flameEffect?.PostInit(_effectConfig.FlameLengthMultiplier);
            }
            else
            {
                _flameEffect?.Enable(false);
                // Setting the field to null makes later calls skip the flame, and makes the light
                // fall back to a 0.5 start ratio.
                _flameEffect = null;
            }
            if (null != _flameTransform && _effectConfig.FlameLengthMultiplier > 0f)
            {
                // Moves the flames along z to FlameShift and keeps x and y. For the scale,
                // EffectSize 2, multiplier 1.5 and FlameLengthAdded 5 give a z length of 1.5 × 2 +
                // 0.5 = 3.5.
                _flameTransform.transform.localPosition = new Vector3(_flameTransform.transform.localPosition.x, _flameTransform.transform.localPosition.y, _effectConfig.FlameShift);
                _flameTransform.transform.localScale = new Vector3(_effectConfig.EffectSize, _effectConfig.EffectSize, _effectConfig.FlameLengthMultiplier * _effectConfig.EffectSize + (_effectConfig.FlameLengthAdded / 10f));
            }

            //Light
            if (IsEngineLightExists)
            {
                _engineLight.transform.localPosition = new Vector3(_engineLight.transform.localPosition.x, _engineLight.transform.localPosition.y, _effectConfig.LightShift);
                // The light's range grows with EffectSize. Its intensity is saved and then zeroed,
                // so it stays dark until EmissionUpdate raises it.
                _engineLight.range *= _effectConfig.EffectSize;
                _initialLightIntensity = _engineLight.intensity;
                _engineLight.intensity = 0f;
            }

            // Smoke gets twice the already doubled EffectSize.
            _smokeEffect?.Init(_effectConfig.EffectSize * 2f, _effectConfig.SmokeSizeFactor, _effectConfig.SmokeDensityFactor, _effectConfig.SmokeDuration);

            // Trail
            var thisTrail = GetComponent<TrailRenderer>();
            if (null != thisTrail)
            {
                if (_effectConfig.TrailThickness > 0f)
                {
                    // The trail is enabled only for a positive thickness. The thickness value
                    // itself is not passed on here.
                    _trail = new TrailWrapper(thisTrail);
                    thisTrail.enabled = true;
                }
                else
                {
                    thisTrail.enabled = false;
                }
            }
        }

        public void EnableLight(bool isToEnable)
        {
            if (null != _engineLight)
                _engineLight.enabled = isToEnable;
        }

        /// <summary>
        /// Affects only the particle flame; the mesh and the light are untouched.
        /// </summary>
        public void EnableFlame(bool isToEnable)
        {
            if (isToEnable)
                _flameEffect?.Restart(true);
            else
                _flameEffect?.Stop(true);
        }

        public override void EmissionUpdate(float dt, bool isForwardFraction, float fraction, bool useSpecificColor, Color smokeColor, float waterLevel = 0f)
        {
            // NaN or infinity becomes 0, and any other value is clamped to 0..1.
            fraction = CheckBounds(fraction);

            //Flame mesh
            if (IsFlameMeshExists)
            {
                // The mesh length follows the fraction, leaving only FlameLengthAdded / 10 at
                // fraction 0. The alpha is 0 below 0.001 and otherwise 0.2 + 0.3 × fraction, so
                // 0.5 gives 0.35 and 1 gives 0.5.
                _flameMeshRenderer.transform.localScale = new Vector3(_effectConfig.EffectSize, _effectConfig.EffectSize, _effectConfig.FlameLengthMultiplier * _effectConfig.EffectSize * fraction + (_effectConfig.FlameLengthAdded / 10f));
                // trick the color state
                _flameMaterial.SetColor(_flameColorProperty, new Color(_flameInitialColor.r, _flameInitialColor.g, _flameInitialColor.b, fraction < 0.001f ? 0f : 0.2f + fraction * 0.3f));
            }

            //Flame particle effect
            bool forceNoUpdate = !MustWeUpdateEmission();
            // The throttle check runs once per call and is shared by flame and smoke, because each
            // call to MustWeUpdateEmission advances its frame counter.
            _flameEffect?.EmissionUpdate(fraction, false, Color.clear, forceNoUpdate);

            //Smoke particle effect
            if (null != _smokeEffect)
            {
                // A non-forward fraction stops the smoke once, and later calls do nothing. A
                // forward fraction passes the colour choice through.
                if (!isForwardFraction && _smokeEffect.IsEmitting)
                {
                    _smokeEffect.Stop(false);
                }
                else if (isForwardFraction)
                {
                    _smokeEffect.EmissionUpdate(fraction, useSpecificColor, smokeColor, forceNoUpdate);
                }
            }

            //Flame light
            if (IsEngineLightExists)
            {
                // The light is at full intensity above startRatio, which is the flame manager's
                // FlameRatio, or 0.5 when there is no flame manager.
                float startRatio = 0.5f;
                if (null != _flameEffect)
                    startRatio = _flameEffect.FlameRatio;
                if (fraction > startRatio)
                {
                    _engineLight.intensity = _initialLightIntensity;
                }
                else
                {
                    // t rises linearly from 0 at fraction 0 to 1 at startRatio, and ratio is the
                    // smootherstep 6t⁵ − 15t⁴ + 10t³. For example, startRatio 0.4 and fraction 0.2
                    // give t 0.5 and ratio 0.5, so the light is at half intensity.
                    float t = 1f - (startRatio - fraction) / startRatio;
                    float t3 = t * t * t;
                    float ratio = 6f * t * t * t3 - 15f * t * t3 + 10f * t3;
                    _engineLight.intensity = _initialLightIntensity * ratio;
                }
            }

            //Trail
            if (IsTrailExists)
            {
                // The trail time runs from 0 to 2 as the fraction goes from 0 to 1.
                _trail.Time = fraction * 2f;
            }
        }

        public override void Restart()
        {
            base.Restart();
            //Flame mesh
            if (IsFlameMeshExists)
            {
                // Restart shows the mesh at full alpha 1, above the 0.5 that EmissionUpdate can
                // reach; the next EmissionUpdate sets it back.
                _flameMaterial.SetColor(_flameColorProperty, new Color(_flameInitialColor.r, _flameInitialColor.g, _flameInitialColor.b, 1f));
            }

            _flameEffect?.Restart(false);
            _smokeEffect?.Restart(false);
        }

        public override void Stop()
        {
            base.Stop();
            //Flame mesh
            if (IsFlameMeshExists)
            {
                // Stop hides the mesh by alpha alone and leaves its scale as it was.
                _flameMaterial.SetColor(_flameColorProperty, new Color(_flameInitialColor.r, _flameInitialColor.g, _flameInitialColor.b, 0f));
            }

            _flameEffect?.Stop(false);
            _smokeEffect?.Stop(false);

            if (IsEngineLightExists)
            {
                _engineLight.intensity = 0f;
            }
        }
    }
}
