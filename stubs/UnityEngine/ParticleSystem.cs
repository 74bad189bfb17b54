// Stand-in for the Unity engine (UnityEngine.ParticleSystem): the system holds its settings, and
// main and emission are views on it, as in Unity. Nothing is simulated or drawn; Emit counts the
// particles emitted, up to maxParticles.
namespace UnityEngine
{
    public enum ParticleSystemSimulationSpace
    {
        Local,
        World
    }

    public sealed class ParticleSystem : Component
    {
        private float _simulationSpeed = 1f;
        private MinMaxCurve _startSize = 1f;
        private float _startSizeMultiplier = 1f;
        private MinMaxCurve _startSpeed = 5f;
        private MinMaxCurve _startLifetime = 5f;
        private int _maxParticles = 1000;
        private MinMaxGradient _startColor = Color.white;
        private ParticleSystemSimulationSpace _simulationSpace;
        private MinMaxCurve _gravityModifier = 0f;
        private bool _emissionEnabled = true;
        private MinMaxCurve _rateOverTime = 10f;

        public bool isPlaying { get; private set; } = true;

        internal int particleCount { get; private set; }

        public MainModule main => new MainModule(this);

        public EmissionModule emission => new EmissionModule(this);

        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                ps.isPlaying = true;
            }
        }

        public void Stop(bool withChildren = true)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                ps.isPlaying = false;
            }
        }

        public void Emit(int count)
        {
            // Nothing here ever lowers this count, and Stop leaves it as it is. In Unity each
            // particle is removed once its lifetime runs out.
            particleCount = Mathf.Min(_maxParticles, particleCount + count);
        }

        private ParticleSystem[] Systems(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }

        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant)
            {
                this.constant = constant;
            }

            public float constant { get; set; }

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        public struct MinMaxGradient
        {
            public MinMaxGradient(Color color)
            {
                this.color = color;
            }

            public Color color { get; set; }

            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }

        public struct MainModule
        {
            private readonly ParticleSystem _ps;

            internal MainModule(ParticleSystem ps)
            {
                _ps = ps;
            }

            public float simulationSpeed { get => _ps._simulationSpeed; set => _ps._simulationSpeed = value; }
            public MinMaxCurve startSize { get => _ps._startSize; set => _ps._startSize = value; }
            public float startSizeMultiplier { get => _ps._startSizeMultiplier; set => _ps._startSizeMultiplier = value; }
            public MinMaxCurve startSpeed { get => _ps._startSpeed; set => _ps._startSpeed = value; }
            public MinMaxCurve startLifetime { get => _ps._startLifetime; set => _ps._startLifetime = value; }
            public int maxParticles { get => _ps._maxParticles; set => _ps._maxParticles = value; }
            public MinMaxGradient startColor { get => _ps._startColor; set => _ps._startColor = value; }
            public ParticleSystemSimulationSpace simulationSpace { get => _ps._simulationSpace; set => _ps._simulationSpace = value; }
            public MinMaxCurve gravityModifier { get => _ps._gravityModifier; set => _ps._gravityModifier = value; }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem _ps;

            internal EmissionModule(ParticleSystem ps)
            {
                _ps = ps;
            }

            public bool enabled { get => _ps._emissionEnabled; set => _ps._emissionEnabled = value; }
            public MinMaxCurve rateOverTime { get => _ps._rateOverTime; set => _ps._rateOverTime = value; }
        }
    }
}
