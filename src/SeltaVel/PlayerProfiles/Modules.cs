using System.Collections.Generic;
using UnityEngine;

namespace SeltaVel.PlayerProfiles
{
    public class MPerformance
    {
        /// <summary>
        /// The particle managers counted last frame.
        /// </summary>
        public static int NbParticlesManagerThisFrame;

        /// <summary>
        /// Below this average frame rate the effects drop to degraded mode...
        /// </summary>
        public float DegradedEnterFPS { get; set; } = 20f;

        /// <summary>
        /// ...and above this one they return to full mode.
        /// </summary>
        public float DegradedExitFPS { get; set; } = 40f;

        public float TrailLengthFactor { get; set; } = 1f;

        /// <summary>
        /// Metres beyond which effects drop to low detail.
        /// </summary>
        public float LowLodDistance { get; set; } = 400f;

        /// <summary>
        /// Metres within which effects return to standard detail (high within half of it).
        /// </summary>
        public float HighLodReenterDistance { get; set; } = 200f;

        /// <summary>
        /// Fraction of each effect's particles that is emitted.
        /// </summary>
        public float ParticleFactor { get; set; } = 1f;

        /// <summary>
        /// Emitters beyond which emission is thinned in proportion; 100 or more: no limit.
        /// </summary>
        public int ParticleEmittersNumber { get; set; } = 100;
    }

    public class MAudio
    {
        public float MusicVolume { get; set; } = 1f;

        /// <summary>
        /// 0 to 100: how strongly a noise repeated at a steady volume is faded out.
        /// </summary>
        public float RepetativeNoiseReduction { get; set; }

        public bool EnableSpeedOfSoundDelays { get; set; }
    }

    public class MViewAndControl
    {
        public Vector2 MouseSpeed { get; set; } = new Vector2(1f, 1f);

        public bool InvertMouse { get; set; }

        /// <summary>
        /// The player's field of view in degrees.
        /// </summary>
        public float Fov { get; set; } = 60f;

        public Vector2 GetMouseSpeed()
        {
            return MouseSpeed;
        }

        public int GetMouseInvertSign()
        {
            return InvertMouse ? -1 : 1;
        }
    }

    public enum KeyInputsFtd
    {
        /// <summary>
        /// Skip to the next song.
        /// </summary>
        night
    }

    public enum KeyInputEventType
    {
        KeyDown
    }

    public enum ModifierAllows
    {
        noModifiers
    }

    /// <summary>
    /// The player's key bindings.
    /// </summary>
    public class FtdKeyMap
    {
        private static readonly KeyCode[] Modifiers =
        {
            KeyCode.LeftShift, KeyCode.RightShift, KeyCode.LeftControl, KeyCode.RightControl, KeyCode.LeftAlt, KeyCode.RightAlt
        };

        private readonly Dictionary<KeyInputsFtd, KeyCode> _keys = new Dictionary<KeyInputsFtd, KeyCode>
        {
            { KeyInputsFtd.night, KeyCode.N }
        };

        /// <summary>
        /// True when the input's key went down this frame with no modifier key held.
        /// </summary>
        public bool IsKey(KeyInputsFtd input, KeyInputEventType eventType, ModifierAllows modifiers)
        {
            foreach (KeyCode modifier in Modifiers)
            {
                if (Input.GetKey(modifier))
                {
                    return false;
                }
            }
            return Input.GetKeyDown(_keys[input]);
        }
    }
}
