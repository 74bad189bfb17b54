/*
 * Base for pools of hit effects. ActivateHere does nothing outside full processing mode or once
 * three effects have been started this frame. Otherwise it starts the next effect in the cycle as
 * a coroutine owned by the pool. Update refills the budget to three.
 */
using SeltaVel.Core.Pooling;
using SeltaVel.Effects.Regulation;
using UnityEngine;

namespace SeltaVel.Effects.Pools.Impacts
{
    public abstract class HitPool : GenericPool<HitEffect>
    {
        public int effectsThisFrame = 3;

        public override void Reset()
        {
        }

        public void ActivateHere(Vector3 position, Quaternion rotation)
        {
            if (!ProcessorLoading.Instance.FullMode)
            {
                return;
            }

            if (effectsThisFrame < 1)
            {
                return;
            }



            Indexor.CycleIndex();


            // The slot is read back through base.Index after CycleIndex has advanced it.
            StartCoroutine(PoolArray[base.Index].ActivateHere(position, rotation));

            effectsThisFrame--;
        }

        public void Update()
        {
            effectsThisFrame = 3;
        }
    }
}
