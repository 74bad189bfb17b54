/*
 * Describes one laser pulse and works out its age-based values from the time it was constructed.
 * These are TimeSinceFire, FractionOfLife (age divided by FadeTime), and two faded colours whose
 * alpha reaches zero at a quarter of the fade time and at the whole of it. Defaults are red, width
 * 0.4 and a 0.2 s fade.
 */
using UnityEngine;

namespace SeltaVel.Effects.Pools.Lasers
{
    public class LaserPulseSpecification
    {
        public Vector3 StartPosition { get; private set; }

        public Vector3 EndPosition { get; private set; }

        public float FadeTime { get; set; }

        public float StartingWidth { get; set; }

        private readonly float _creationTime;
        public float TimeSinceFire
        {
            get
            {
                return Time.time - _creationTime;
            }
        }

        public float FractionOfLife
        {
            get
            {
                return TimeSinceFire/FadeTime;
            }
        }

        public float Range
        {
            get
            {
                return (EndPosition - StartPosition).magnitude;
            }
        }

        public Color Color { get; set; }
        
        public Color ColorFadeNowStart
        {
            get
            {
                // Example: with FadeTime 0.2, at 0.025 s the fraction is 0.125, so this alpha is
                // half of Color.a; it reaches zero at 0.05 s.
                return new Color(Color.r, Color.g, Color.b, Color.a * Mathf.Clamp01(1f - FractionOfLife*4));
            }
        }
        
        public Color ColorFadeNowEnd
        {
            get
            {
                return new Color(Color.r, Color.g, Color.b, Color.a * Mathf.Clamp01(1f - FractionOfLife));
            }
        }

        public LaserPulseSpecification(Vector3 startPosition, Vector3 endPosition)
        {
            _creationTime = Time.time;
            Color = Color.red;

            StartingWidth = 0.4f;

            FadeTime = 0.2f;
            
            StartPosition = startPosition;
            EndPosition = endPosition;
        }
    }
}
