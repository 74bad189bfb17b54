using System;
using UnityEngine;

namespace SeltaVel.Core.Help
{
    public static class Rounding
    {
        /// <summary>
        /// Rounded to no decimal places.
        /// </summary>
        public static float R0(this float f)
        {
            return (float)Math.Round(f);
        }

        public static float Clamp01(this float f)
        {
            return Mathf.Clamp01(f);
        }

        /// <summary>
        /// True, with the text between the first '[' and the next ']', when the string holds both.
        /// </summary>
        public static bool ContentsOfSquareBrackets(this string s, ref string contents)
        {
            int open = s.IndexOf('[');
            int close = open < 0 ? -1 : s.IndexOf(']', open + 1);
            if (close < 0)
            {
                return false;
            }
            contents = s.Substring(open + 1, close - open - 1);
            return true;
        }
    }
}
