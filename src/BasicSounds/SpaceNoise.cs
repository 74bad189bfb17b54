/*
 * Space ambience whose volume goes from 0 at altitude 900 to 1 at altitude 1200, scaled by the
 * start-up fade; pitch is fixed at 1 and no pitch maintainer is added.
 */
using SeltaVel.Core.Help;
using SeltaVel.Core.ResourceAccess;
using UnityEngine;

namespace SeltaVel.Effects.BasicSounds
{
    public class SpaceNoise : BasicNoise
    {
        private readonly Vector2 _spaceStart = new Vector2(900f, 0f);
        private readonly Vector2 _spaceEnd = new Vector2(1200f, 1f);

        public override bool UseSoundPitchMaintainer => false;

        protected override void SetClip()
        {
            Clip = R_SoundEffects.Space.Get();
            Pitch = 1f;
        }

        private void Update()
        {
            Volume = Interp.TwoPointsClamped(_spaceStart, _spaceEnd, CameraAltitude)*TimeFactor;
        }
    }
}
