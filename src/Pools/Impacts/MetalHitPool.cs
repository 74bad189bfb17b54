/*
 * Hit pool that, after the base setup, spawns ten instances of the MetalHit resource.
 */
using SeltaVel.Core.Pooling;
using UnityEngine;

namespace SeltaVel.Effects.Pools.Impacts
{
    public class MetalHitPool : HitPool
    {
        public override void Awake()
        {
            base.Awake();
            Spawn(10, R_Pools.MetalHit.Get());
        }
    }
}
