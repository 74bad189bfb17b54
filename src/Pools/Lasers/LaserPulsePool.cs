/*
 * Pool of fifty laser pulse renderers. ActivateHere takes the next renderer in the cycle, starts
 * it with the given specification and returns it.
 */
using SeltaVel.Core.Pooling;
using UnityEngine;

namespace SeltaVel.Effects.Pools.Lasers
{
    public class LaserPulsePool : GenericPool<LaserPulseRender>
    {
        public override void Awake()
        {
            base.Awake();
            Spawn(50, R_Pools.LaserPulse.Get());
        }

        public LaserPulseRender ActivateHere(LaserPulseSpecification spec)
        {
            // No check is made for a pulse still showing; Activate simply replaces that renderer's
            // specification.
            LaserPulseRender pulse = PoolArray[Indexor.CycleIndex()];

            pulse.Activate(spec);

            return pulse;
        }

        public override void Reset()
        {
        }
    }
}
