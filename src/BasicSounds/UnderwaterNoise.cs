/*
 * Plays the high-altitude wind clip as the underwater sound, with volume shaped by the (altitude,
 * volume) points (0, 0) and (-200, 0.8), times the start-up fade.
 */
using SeltaVel.Core.Help;
using SeltaVel.Core.ResourceAccess;
using UnityEngine;

namespace SeltaVel.Effects.BasicSounds
{
    public class UnderwaterNoise : BasicNoise
    {
        private readonly Vector2 _underwaterStart = new Vector2(0f, 0f);
        private readonly Vector2 _underwaterEnd = new Vector2(-200f, 0.8f);

        public override bool UseSoundPitchMaintainer => true;

        protected override void SetClip()
        {
            Clip = R_SoundEffects.WindHighAlt.Get();
            Pitch = 1f;
        }

        private void Update()
        {
            Volume = Interp.TwoPointsClamped(_underwaterStart, _underwaterEnd, CameraAltitude)*TimeFactor;
        }
    }
}
