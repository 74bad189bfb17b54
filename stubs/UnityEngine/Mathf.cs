// Stand-in for the Unity engine (UnityEngine.Mathf, Random, Color, Color32, AnimationCurve), with
// Unity's results: clamped Lerp, round-half-to-even RoundToInt, Range(int, int) excluding the
// maximum, and a seedable generator.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => value < min ? min : (value > max ? max : value);
        public static int Clamp(int value, int min, int max) => value < min ? min : (value > max ? max : value);
        public static float Clamp01(float value) => Clamp(value, 0f, 1f);
        public static float Max(float a, float b) => a > b ? a : b;
        public static int Max(int a, int b) => a > b ? a : b;
        public static float Min(float a, float b) => a < b ? a : b;
        public static int Min(int a, int b) => a < b ? a : b;
        public static float Abs(float f) => Math.Abs(f);
        public static float Pow(float f, float p) => (float)Math.Pow(f, p);
        public static float Log(float f) => (float)Math.Log(f);
        public static float Exp(float power) => (float)Math.Exp(power);
        public static float Ceil(float f) => (float)Math.Ceiling(f);
        public static int RoundToInt(float f) => (int)Math.Round(f);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
    }

    public static class Random
    {
        /// <summary>
        /// The generator starts from seed 0, so every run repeats the same numbers until InitState
        /// is called, whereas Unity seeds its generator unpredictably at startup; System.Random
        /// also yields a different sequence from Unity's for the same seed.
        /// </summary>
        private static System.Random _generator = new System.Random(0);

        public static void InitState(int seed)
        {
            _generator = new System.Random(seed);
        }

        /// <summary>
        /// A float between min and max, both included.
        /// </summary>
        public static float Range(float min, float max)
        {
            // NextDouble stays below 1, so max is reached only through float rounding, whereas
            // Unity's float Range can return max itself.
            return min + (float)(_generator.NextDouble() * (max - min));
        }

        /// <summary>
        /// An int from min up to max, max excluded (min when they are equal).
        /// </summary>
        public static int Range(int min, int max)
        {
            return max <= min ? min : _generator.Next(min, max);
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public Color(float r, float g, float b) : this(r, g, b, 1f)
        {
        }

        public static Color red => new Color(1f, 0f, 0f, 1f);
        public static Color white => new Color(1f, 1f, 1f, 1f);
        public static Color clear => new Color(0f, 0f, 0f, 0f);

        public static Color Lerp(Color a, Color b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        public static bool operator ==(Color a, Color b)
        {
            float dr = a.r - b.r, dg = a.g - b.g, db = a.b - b.b, da = a.a - b.a;
            return dr * dr + dg * dg + db * db + da * da < 9.99999944E-11f;
        }

        public static bool operator !=(Color a, Color b) => !(a == b);

        public static implicit operator Color32(Color c)
        {
            return new Color32(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a));
        }

        private static byte ToByte(float f)
        {
            return (byte)Math.Round(Mathf.Clamp01(f) * 255f);
        }

        public override bool Equals(object other)
        {
            return other is Color c && r.Equals(c.r) && g.Equals(c.g) && b.Equals(c.b) && a.Equals(c.a);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(r, g, b, a);
        }

        public override string ToString()
        {
            return string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
        }
    }

    public struct Color32
    {
        public byte r;
        public byte g;
        public byte b;
        public byte a;

        public Color32(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    /// <summary>
    /// Keys joined by cubic Hermite segments, with smooth tangents (flat at the ends) and the value
    /// held outside the keys.
    /// </summary>
    public class AnimationCurve
    {
        private readonly List<float> _times = new List<float>();
        private readonly List<float> _values = new List<float>();

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            var curve = new AnimationCurve();
            curve.AddKey(timeStart, valueStart);
            curve.AddKey(timeEnd, valueEnd);
            return curve;
        }

        public int AddKey(float time, float value)
        {
            int index = _times.BinarySearch(time);
            if (index >= 0)
            {
                return -1;
            }
            index = ~index;
            _times.Insert(index, time);
            _values.Insert(index, value);
            return index;
        }

        private float Tangent(int i)
        {
            if (i == 0 || i == _times.Count - 1)
            {
                return 0f;
            }
            return (_values[i + 1] - _values[i - 1]) / (_times[i + 1] - _times[i - 1]);
        }

        public float Evaluate(float time)
        {
            int n = _times.Count;
            if (n == 0)
            {
                return 0f;
            }
            if (time <= _times[0])
            {
                return _values[0];
            }
            if (time >= _times[n - 1])
            {
                return _values[n - 1];
            }
            int i = 0;
            while (time > _times[i + 1])
            {
                i++;
            }
            float dt = _times[i + 1] - _times[i];
            float t = (time - _times[i]) / dt;
            float t2 = t * t, t3 = t2 * t;
            return (2f * t3 - 3f * t2 + 1f) * _values[i] + (t3 - 2f * t2 + t) * dt * Tangent(i)
                   + (-2f * t3 + 3f * t2) * _values[i + 1] + (t3 - t2) * dt * Tangent(i + 1);
        }
    }
}
