/*
 * Pool of one thousand trail followers. CreateTrailHere packs its arguments into a CreateCallback
 * and dispatches it to the main thread. There, Do takes the next follower in the cycle and starts
 * it, so followers are touched only on the main thread. RunAllUpdates is registered on the
 * LateUpdate game event and advances each active follower.
 */
using SeltaVel.Core.Pooling;
using SeltaVel.Core.Threading.Callbacks;
using SeltaVel.Core.Timing;
using SeltaVel.Core.UniverseRepresentation;
using UnityEngine;

namespace SeltaVel.Effects.Pools.Trails
{
    public class TrailPool : GenericPool<TrailFollower>
    {
        public override void Awake()
        {
            base.Awake();
            Spawn(1000, R_Pools.Trail.Get());

            GameEvents.LateUpdate.RegWithEvent(RunAllUpdates);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            GameEvents.LateUpdate.UnregWithEvent(RunAllUpdates);
        }

        private void RunAllUpdates()
        {
            // Only spawned entries are visited. Inactive ones are skipped so RunUpdate never sees
            // the null reference that Deactivate leaves.
            for (int i = 0; i < NumberSpawned; i++)
            {
                if (PoolArray[i].IsActive)
                {
                    PoolArray[i].RunUpdate();
                }
            }
        } 

        public override void Reset()
        {
        }

        public void CreateTrailHere(IPositionAndRotation reference, Color color, float width, float time)
        {
            GameEvents.Callbacks.DispatchToMainThread(new CreateCallback(this, reference, color, width, time));
        }

        /// <summary>
        /// Holds its own copy of every argument until the main thread runs Do.
        /// </summary>
        public struct CreateCallback : ICallback
        {
            private readonly TrailPool _pool;
            private readonly IPositionAndRotation _reference;
            private readonly Color _color;
            private readonly float _width;
            private readonly float _time;

            public CreateCallback(TrailPool pool, IPositionAndRotation reference, Color color, float width, float time)
            {
                _pool = pool;
                _reference = reference;
                _color = color;
                _width = width;
                _time = time;
            }
            
            public void Do()
            {
                TrailFollower follower = _pool.PoolArray[_pool.Indexor.CycleIndex()];
                follower.CreateHere(_reference, _color, _width, _time);
            }
        }
    }
}
