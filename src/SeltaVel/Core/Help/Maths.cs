using System;

namespace SeltaVel.Core.Help
{
    public static class Maths
    {
        /// <summary>
        /// The density of the normal distribution with this mean and standard deviation at x.
        /// </summary>
        public static float NormalProbability(float x, float mean, float standardDeviation)
        {
            double z = (x - mean) / standardDeviation;
            return (float)(Math.Exp(-0.5 * z * z) / (standardDeviation * Math.Sqrt(2.0 * Math.PI)));
        }
    }
}
