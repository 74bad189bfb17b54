/*
 * Collects the best noise offered during one fixed step for a SpecialSound: the nearest source so
 * far, with its position, pitch and minimum distance. BetterSource replaces all four values, and
 * ValuesAssigned resets them after each step.
 */
using UnityEngine;

namespace SeltaVel.Effects.SpecialSounds
{
    public class SoundVars
    {
        /// <summary>
        /// The start position is far below the origin, so the source is out of range until a first
        /// noise is offered.
        /// </summary>
        private Vector3 _positionToAssign = new Vector3(0, -1000f, 0);

        public Vector3 PositionOfSource
        {
            get { return _positionToAssign; }
        }

        public float SmallestSquareDistanceToSource { get; private set; } = float.PositiveInfinity;

        public float PitchToAssign { get; private set; }

        public float MinimumDistanceToAssign { get; private set; }

        public void BetterSource(float dist, float minDistance, float pitch, Vector3 p)
        {
            SmallestSquareDistanceToSource = dist;
            MinimumDistanceToAssign = minDistance;
            PitchToAssign = pitch;
            _positionToAssign = p;
        }

        public void ValuesAssigned(bool lerpedMinDistanceIsLow)
        {
            // A zeroed minimum distance means a step with no noise lets the sound fade; the
            // position is kept so the source stays where it last was.
            MinimumDistanceToAssign = 0f;

            if (lerpedMinDistanceIsLow)
            {
                // Pitch is reset to 1 only once the minimum distance has nearly reached zero;
                // until then the last pitch is kept.
                PitchToAssign = 1f;
            }

            SmallestSquareDistanceToSource = float.PositiveInfinity;
        }
    }
}
