/*
 * Pool of ten smash effects. Besides the full-mode check, ActivateHere has two rate limits.
 * FixedUpdate raises a per-step budget by two, up to five. HalfSecondCall, repeated by
 * InvokeRepeating, resets a cap of five per half second. Reset parks every effect at the pool
 * location.
 */
using SeltaVel.Core.Pooling;
using SeltaVel.Effects.Regulation;
using UnityEngine;

namespace SeltaVel.Effects.Pools.Smashes
{
    public class SmashPool : GenericPool<SmashEffect>
    {
        private readonly int _maxPerHalfSecond = 5;
        private int _numberThisHalfSecond = 0;

        private int _smashLimit = 0;
        
        public override void Awake()
        {
            base.Awake();
            Spawn(10, R_Pools.BlockSmash.Get());
            InvokeRepeating("HalfSecondCall", 0.5f, 0.5f);
        }

        public void HalfSecondCall()
        {
            _numberThisHalfSecond = 0;
        }

        public override void Reset()
        {
            for (int i = 0; i < PoolSize; i++)
            {
                SmashEffect s = PoolArray[i];
                s.Deactivate();
            }
        }

        public void ActivateHere(Vector3 position, Quaternion rotation)
        {
            if (!ProcessorLoading.Instance.FullMode)
            {
                return;
            }

            // The step budget is spent even when the half-second cap then rejects the request.
            if (_smashLimit <= 0) return;
            _smashLimit--;
            
            // Up to _maxPerHalfSecond pass per half second.
            if (_numberThisHalfSecond >= _maxPerHalfSecond) return;
            _numberThisHalfSecond++;
                
            SmashEffect s = PoolArray[Indexor.CycleIndex()];

            if (s != null)
            {
                StartCoroutine(s.ActivateHere(position, rotation));
            }
        }

        public void FixedUpdate()
        {
            _smashLimit += 2;

            // Example: starting from 0, the budget reads 2, then 4, then stays at 5 on later
            // steps.
            _smashLimit = Mathf.Min(5, _smashLimit);
        }
    }
    
    
}
