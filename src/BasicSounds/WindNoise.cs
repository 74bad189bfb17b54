/*
 * Wind ambience with volume 0 at altitudes 0 and 1000 and a peak of 0.8 at altitude 600.
 */
using SeltaVel.Core.Help;
using SeltaVel.Core.ResourceAccess;
using UnityEngine;

namespace SeltaVel.Effects.BasicSounds
{
    public class WindNoise : BasicNoise
    {
        private readonly Vector2 windStart = new Vector2(0f, 0f);
        private readonly Vector2 windMiddle = new Vector2(600f, 0.8f);
        private readonly Vector2 windEnd = new Vector2(1000f, 0f);

        public override bool UseSoundPitchMaintainer => true;

        protected override void SetClip()
        {
            Clip = R_SoundEffects.WindHighAlt.Get();
        }

        private void Update()
        {
            var cameraAltitude = CameraAltitude;
            // At exactly 600 the lower pair is used, and both pairs meet at windMiddle.
            if (cameraAltitude <= 600f)
                Volume = Interp.TwoPointsClamped(windStart, windMiddle, cameraAltitude)*TimeFactor;

            else
                Volume = Interp.TwoPointsClamped(windMiddle, windEnd, cameraAltitude)*TimeFactor;
        }
    }
}
