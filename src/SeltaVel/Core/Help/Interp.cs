using UnityEngine;

namespace SeltaVel.Core.Help
{
    /// <summary>
    /// Straight-line interpolation through two points.
    /// </summary>
    public static class Interp
    {
        /// <summary>
        /// The y at x on the line through (x1, y1) and (x2, y2), extended beyond them.
        /// </summary>
        public static float TwoPoints(float x1, float x2, float y1, float y2, float x)
        {
            return y1 + (y2 - y1) * (x - x1) / (x2 - x1);
        }

        /// <summary>
        /// As TwoPoints, but y stays between y1 and y2 outside the two points.
        /// </summary>
        public static float TwoPointsClamped(float x1, float x2, float y1, float y2, float x)
        {
            float fraction = Mathf.Clamp01((x - x1) / (x2 - x1));
            return y1 + (y2 - y1) * fraction;
        }

        public static float TwoPointsClamped(Vector2 a, Vector2 b, float x)
        {
            return TwoPointsClamped(a.x, b.x, a.y, b.y, x);
        }
    }
}
