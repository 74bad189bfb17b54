/*
 * Looping shield sound: on Awake it points the static me at this instance and starts the shield
 * clip looping on the source that SpecialSound set up.
 */
using SeltaVel.Core.CSharp;
using SeltaVel.Core.ResourceAccess;
using UnityEngine;

namespace SeltaVel.Effects.SpecialSounds
{
    public class ShieldSound : SpecialSound
    {
        public static ISpecialSound me = null;

        protected override void Awake()
        {
            base.Awake();
            me = this;

            OurAudioSource.PlayLooped(R_SoundEffects.Shield.Get());
        }
    }
}
