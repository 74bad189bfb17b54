/*
 * Pool of thirty splashes. PoolBuild activates every splash once at the pool position with a count
 * of 5. ActivateProjectileSplashHere starts the next splash in the cycle; the request has no
 * effect if that splash is still active.
 */
using SeltaVel.Core.Pooling;
using UnityEngine;

namespace SeltaVel.Effects.Pools.Splashes
{
    public class SplashPool : GenericPool<Splash>
    {
        public override void Awake()
        {
            base.Awake();
            Spawn(30, R_Pools.Splash.Get());
        }


        protected override void PoolBuild()
        {
            for (int i = 0; i < PoolSize; i++)
            {
                Splash s = PoolArray[i];
                StartCoroutine(s.ActivateHere(PoolTransform.position, Quaternion.identity, 5));
            }
        }

        public override void Reset()
        {
        }

        public void ActivateProjectileSplashHere(Vector3 position, Quaternion rotation, int particles)
        {
            StartCoroutine(PoolArray[Indexor.CycleIndex()].ActivateHere(position, rotation, particles));
        }
    }
}
