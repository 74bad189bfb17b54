/*
 * Wraps a particle system with no load regulation: every setter writes straight to the system, and
 * Emit always emits. EmissionRate returns the cached rate rather than reading the system. Start
 * speed, start size and rotation are read live each time. Unlike the regulated wrapper, it does
 * not register with any manager.
 */
using UnityEngine;

namespace SeltaVel.Effects.Regulation.Particles
{
    public class ParticleSystemWrapperAlwaysOn : IParticleSystemWrapper
    {
        private readonly ParticleSystem _system;
        
        private float _emissionRate;

        private bool _emissionEnabled = true;

        public ParticleSystemWrapperAlwaysOn(ParticleSystem ps)
        {
            _system = ps;

            var emissionModule = ps.emission;
            // Only the constant field of the rate curve is cached. A rate changed directly on the
            // system later is not seen by EmissionRate's getter.
            _emissionRate = emissionModule.rateOverTime.constant;
            // The getter reports the emission state read here or last set.
            _emissionEnabled = emissionModule.enabled;
        }

        public bool Exists => _system != null;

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

        public ParticleSystem GetSystem()
        {
            return _system;
        }

        public void Emit(int count)
        {
            _system.Emit(count);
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
                var emissionModule = _system.emission;
                // The rate is applied as given, with no throttling ratio.
                emissionModule.rateOverTime = _emissionRate;
            }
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
                // Enabling and disabling both take effect at once, with no loading state to defer
                // them.
                emissionModule.enabled = value;
            }
        }
    }
}
