/*
 * Special sound with Doppler turned off; Awake points the static me at this instance and starts no
 * clip of its own.
 */
using UnityEngine;

namespace SeltaVel.Effects.SpecialSounds
{
    public sealed class SteamSound : SpecialSound
    {
        public static SteamSound me = null;

        protected override void Awake()
        {
            base.Awake();
            me = this;
        }

        public override bool UseDoppler
        {
            get { return false; }
        }
    }
}
