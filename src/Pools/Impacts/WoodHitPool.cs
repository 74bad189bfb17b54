/*
 * Hit pool that, after the base setup, spawns ten instances of the WoodHit resource.
 */
using SeltaVel.Core.Pooling;
using UnityEngine;

namespace SeltaVel.Effects.Pools.Impacts
{
    public class WoodHitPool : HitPool
    {
        public override void Awake()
        {
            base.Awake();
            Spawn(10, R_Pools.WoodHit.Get());
        }
    }
}
