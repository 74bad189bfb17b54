// Stand-in for the Unity engine (UnityEngine.AudioSource, AudioClip and the audio filters). Nothing
// is heard: a playing source advances its time by the frame's time times its pitch and stops at the
// end of its clip unless it loops; a disabled source is stopped, and plays again on enable when
// playOnAwake is set.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        internal AudioClip(string name, int samples, int frequency)
        {
            this.name = name;
            length = frequency > 0 ? (float)samples / frequency : 0f;
        }

        /// <summary>
        /// Seconds.
        /// </summary>
        public float length { get; }
    }

    public sealed class AudioSource : Behaviour
    {
        private float _volume = 1f;
        private float _pitch = 1f;
        private float _time;

        public AudioClip clip { get; set; }

        public bool isPlaying { get; private set; }

        public bool loop { get; set; }

        public bool playOnAwake { get; set; } = true;

        public int priority { get; set; } = 128;

        public float dopplerLevel { get; set; } = 1f;

        public float minDistance { get; set; } = 1f;

        public float maxDistance { get; set; } = 500f;

        public float volume
        {
            get { return _volume; }
            set { _volume = Mathf.Clamp01(value); }
        }

        public float pitch
        {
            get { return _pitch; }
            set { _pitch = Mathf.Clamp(value, -3f, 3f); }
        }

        /// <summary>
        /// Playback position in seconds.
        /// </summary>
        public float time
        {
            get { return _time; }
            set { _time = clip == null ? 0f : Mathf.Clamp(value, 0f, clip.length); }
        }

        public void Play()
        {
            if (clip == null || !isActiveAndEnabled)
            {
                return;
            }
            _time = 0f;
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
            _time = 0f;
        }

        internal override void OnEngineEnable()
        {
            if (playOnAwake)
            {
                Play();
            }
        }

        internal override void OnEngineDisable()
        {
            Stop();
        }

        internal override void EngineFrame(float unscaledDeltaTime)
        {
            if (!isPlaying)
            {
                return;
            }
            if (clip == null || clip.length <= 0f)
            {
                Stop();
                return;
            }
            _time += unscaledDeltaTime * _pitch;
            if (_time >= clip.length)
            {
                if (loop)
                {
                    _time %= clip.length;
                }
                else
                {
                    Stop();
                }
            }
        }
    }

    public sealed class AudioReverbFilter : Behaviour
    {
        public float decayTime { get; set; } = 1f;

        public float reverbLevel { get; set; }

        public float reverbDelay { get; set; } = 0.04f;
    }

    /// <summary>
    /// This filter has no members in this stub. Unity's low-pass filter exposes a cutoff frequency
    /// and a resonance to set, and code that sets them will not compile against this stub.
    /// </summary>
    public sealed class AudioLowPassFilter : Behaviour
    {
    }

    public sealed class AudioEchoFilter : Behaviour
    {
        public float delay { get; set; } = 500f;

        public float decayRatio { get; set; } = 0.5f;
    }
}
