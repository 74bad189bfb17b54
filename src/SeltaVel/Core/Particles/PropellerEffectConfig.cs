/*
 * Holds the propeller effect settings read by AdvancedPropellerEffects, stored exactly as passed.
 * Unlike JetEffectConfig, the size is not doubled here.
 */
namespace SeltaVel.Core.Particles
{
    public class PropellerEffectConfig : IEffectConfig
    {
        public float EffectSize { get; set; }
        public float EffectWidthFactor { get; set; }
        public float EffectShift { get; set; }
        public float BubblesSizeFactor { get; set; }
        public float BubblesDuration { get; set; }
        public float BubblesDensityFactor { get; set; }
        /// <summary>
        /// The number of emission update calls over which the wake grows or shrinks. It is also the
        /// divisor for the wake's scale steps.
        /// </summary>
        public int NbFramesWakeAnimation { get; set; }
        /// <summary>
        /// The speed around which the wake is shown or hidden, with a band of 0.05 on either side.
        /// </summary>
        public float FractionWake { get; set; }

        public PropellerEffectConfig(
            float effectSize, float effectWidthFactor, float effectShift,
            float bubblesSizeFactor, float bubblesDuration, float bubblesDensityFactor,
            int nbFramesWakeAnimation, float fractionWake)
        {
            EffectSize = effectSize;
            EffectWidthFactor = effectWidthFactor;
            EffectShift = effectShift;
            BubblesSizeFactor = bubblesSizeFactor;
            BubblesDuration = bubblesDuration;
            BubblesDensityFactor = bubblesDensityFactor;
            NbFramesWakeAnimation = nbFramesWakeAnimation;
            FractionWake = fractionWake;
        }
    }
}
