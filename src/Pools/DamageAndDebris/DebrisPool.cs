/*
 * Holds 200 Debris bodies and steps every one of them each physics tick through RunOnFixedUpdate.
 * MoveIntoNewPosition hands out the slot Indexor.CycleIndex picks. DeactivateAll and Reset both
 * return every active debris to the pool.
 */
using SeltaVel.Core.Pooling;
using UnityEngine;

namespace SeltaVel.Effects.Pools.DamageAndDebris
{
	public class DebrisPool : GenericPool<Debris>
	{
		public override void Awake()
		{
			base.Awake();
			Spawn(200, R_Pools.Debris.Get(), false);
		}

		public void FixedUpdate()
		{
			int poolSize = PoolSize;
			// RunOnFixedUpdate returns at once for inactive entries.
			for (int i = 0; i < poolSize; i++)
			{
				PoolArray[i].RunOnFixedUpdate();
			}
		}

		public void DeactivateAll()
		{
			int poolSize = PoolSize;
			for (int i = 0; i < poolSize; i++)
			{
				Debris debris = PoolArray[i];
				if (debris.IsActive)
				{
					debris.Deactivate();
				}
			}
		}

		public override void Reset()
		{
			int poolSize = PoolSize;
			for (int i = 0; i < poolSize; i++)
			{
				Debris debris = PoolArray[i];
				if (debris.IsActive)
				{
					debris.Deactivate();
				}
			}
		}

		public Debris MoveIntoNewPosition(Vector3 position, Quaternion rotation, IDebrisSettings settings)
		{
			Debris result = PoolArray[Indexor.CycleIndex()];
			result.MoveIntoNewPosition(position, rotation, settings);
			return result;
		}
	}
}
