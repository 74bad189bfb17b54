/*
 * Ocean ambience whose volume comes from (altitude, volume) points, with a peak of 1 at altitude 0
 * and 0 at altitudes -50 and 250, times the start-up fade.
 */
using SeltaVel.Core.Help;
using SeltaVel.Core.Maths;
using SeltaVel.Core.ResourceAccess;
using UnityEngine;

namespace SeltaVel.Effects.BasicSounds
{
    public class OceanNoise : BasicNoise
    {
        private readonly Vector2 _oceanStart = new Vector2(-50f, 0f);
        private readonly Vector2 _oceanMiddle = new Vector2(0f, 1f);
        private readonly Vector2 _oceanEnd = new Vector2(250f, 0f);
        private readonly LerpedFloat _pitch = new LerpedFloat {LerpStrength = 0.1f};

        public override bool UseSoundPitchMaintainer => true;

        protected override void SetClip()
        {
            Clip = R_SoundEffects.Ocean.Get();
        }

        private void Update()
        {
            var cameraAltitude = CameraAltitude;
            // Below zero the lower pair is used and pitch drops to 0.4; at zero and above the
            // upper pair and pitch 1 are used. Both pairs share _oceanMiddle.
            if (cameraAltitude < 0)
            {
                Volume = Interp.TwoPointsClamped(_oceanStart, _oceanMiddle, cameraAltitude)*TimeFactor;
                _pitch.Value = 0.4f;
                Pitch = _pitch.Value;
            }
            else
            {
                Volume = Interp.TwoPointsClamped(_oceanMiddle, _oceanEnd, cameraAltitude)*TimeFactor;
                _pitch.Value = 1f;
                Pitch = _pitch.Value;
            }
        }
    }
}
