/*
 * Wraps a particle system so a processor-load manager can switch its emission off and on while
 * keeping the values callers asked for. The constructor caches the current emission rate, enabled
 * state, start lifetime and max particles, then registers the wrapper with the manager.
 * EmissionRate and EnableEmission store the wanted value and apply it only while loading is
 * desired or the wrapper is always on. Loading_Off zeroes and disables emission, and Loading_On
 * restores the stored values. Force members apply settings whatever the loading state.
 */
using SeltaVel.Core.Particles;
using UnityEngine;

namespace SeltaVel.Effects.Regulation.Particles
{
    public class ParticleSystemWrapper : IParticleSystemWrapper
    {
        private bool _emissionEnabled = true;

        private float _emissionRate;

        private bool _loadingDesired = true;

        public ParticleSystemWrapper(ParticleSystem ps, bool alwaysOn = false)
        {
            _alwaysOn = alwaysOn;
            _system = ps;

            var emissionModule = ps.emission;
            
            // Only the constant field of the rate curve is cached.
            _emissionRate = emissionModule.rateOverTime.constant;
            
            // An always-on wrapper counts emission as enabled even if the module is off; the
            // module itself is not changed here.
            _emissionEnabled = _alwaysOn || emissionModule.enabled;

            _lifeTime = _system.main.startLifetime.constant;

            _maxParticles = _system.main.maxParticles;

            // Registration happens in the constructor, so each instance is added to the manager as
            // soon as it is built.
            ProcessorLoadingParticleSystemManager.Instance.Add(this);
        }

        public bool Exists => _system != null;

        private readonly ParticleSystem _system;

        public bool AlwaysOn => _alwaysOn;

        public float StartSpeed
        {
            get { return _system.main.startSpeed.constant; }
            set
            {
                var main = _system.main;
                main.startSpeed = value;
            }
        }
        
        public float StartSize
        {
            get { return _system.main.startSize.constant; }
            set
            {
                var main = _system.main;
                main.startSize = value;
            }
        }

        public float StartSizeMultiplier
        {
            get
            {
                return _system.main.startSizeMultiplier;
            }
            set
            {
                var main = _system.main;
                main.startSizeMultiplier = value;
            }
        }
        
        protected bool _alwaysOn = false;

        protected int _maxParticles = 0;

        protected float _lifeTime = 0;

        public int MaxParticles
        {
            // The getter returns the value cached at construction or last set here, not a fresh
            // read from the system.
            get
            {
                return _maxParticles;
            }
            set
            {
                _maxParticles = value;
                
                var main = _system.main;
                main.maxParticles = _maxParticles;
            }
        }

        public float Lifetime
        {
            get
            {
                return _lifeTime;
            }
            
            set
            {
                _lifeTime = value;
                
                var main = _system.main;
                main.startLifetime = _lifeTime;
            }
        }

        public Color Color
        {
            get
            {
                return _system.main.startColor.color;
            }
            set
            {
                var main = _system.main;
                main.startColor = value;
            }
        }

        public Vector3 LocalEulerAngles
        {
            get
            {
                return _system.transform.localEulerAngles;
            }
            set
            {
                _system.transform.localEulerAngles = value;
            }
        }

        public Transform Transform
        {
            get
            {
                return _system.transform;
            }
        }

        public void ForceEmissionRate(float newEmissionRate)
        {
            // Sets the rate with no throttling, whatever the loading state. The stored rate is
            // also what Loading_On later restores.
            _emissionRate = newEmissionRate;

            var emissionModule = _system.emission;
            emissionModule.rateOverTime = _emissionRate;
        }
        
        public float EmissionRate
        {
            get
            {
                return _emissionRate;
            }
            set
            {
                _emissionRate = value;

                // While loading is off the value is only stored for Loading_On. Example: a rate of
                // 20 with a ratio of 0.5 applies 10 when not always on.
                if (!_loadingDesired && !AlwaysOn) return;
                
                var emissionModule = _system.emission;
                
                if (AlwaysOn)
                {
                    emissionModule.rateOverTime = _emissionRate;
                }
                else
                {
                    emissionModule.rateOverTime = _emissionRate * ParticleEffectManager.ThrottlingRatio;
                }
            }
        }

        public ParticleSystem GetSystem()
        {
            return _system;
        }

        public void ForceStart()
        {
            _system.Play();
        }

        public bool EnableEmission
        {
            get
            {
                return _emissionEnabled;
            }
            set
            {
                _emissionEnabled = value;
                
                var emissionModule = _system.emission;
                
                if (!_emissionEnabled)
                {
                    emissionModule.enabled = false;
                }
                else if (_loadingDesired || AlwaysOn)
                {
                    emissionModule.enabled = true;
                }
            }
        }

        public bool ForceEnableEmission
        {
            get
            {
                return _emissionEnabled;
            }
            set
            {
                _emissionEnabled = value;
                
                var emissionModule = _system.emission;
                
                if (!_emissionEnabled)
                {
                    emissionModule.enabled = false;
                }
                else
                {
                    emissionModule.enabled = true;
                }
            }
        }

        public void Emit(int count)
        {
            // Bursts are dropped entirely while loading is off, unless the wrapper is always on.
            if (!_loadingDesired && !AlwaysOn)
                return;
            _system.Emit(count);
        }

        public void Emit(int count, float speedMultiplier)
        {
            // Start speed is scaled only for this burst and then restored, even if the burst is
            // dropped. Example: speed 5 with multiplier 2 emits at 10, then goes back to 5.
            float sp = StartSpeed;
            StartSpeed *= speedMultiplier;
            Emit(count);
            StartSpeed = sp;
        }

        public void Loading_On()
        {
            // Repeated calls are ignored; only a change from off to on reapplies the stored
            // values.
            if (_loadingDesired)
                return;
            _loadingDesired = true;
            
            var emissionModule = _system.emission;
            // The rate is restored without the throttling ratio and stays unscaled until
            // EmissionRate is set again.
            emissionModule.rateOverTime = _emissionRate;
            
            emissionModule.enabled = _emissionEnabled;
        }

        public void Loading_Off()
        {
            // An always-on wrapper never switches off, so its emission is left untouched.
            if (!_loadingDesired || AlwaysOn) return;
            _loadingDesired = false;
            
            var emissionModule = _system.emission;
            emissionModule.rateOverTime = 0;

            emissionModule.enabled = false;
        }
    }
}
