/*
 * Holds 200 SingleBlockDamage blocks and hands out the slot Indexor.CycleIndex picks, first
 * clearing any block still in use there. Reset and DeactivateAll both return every active block to
 * the pool.
 */
using SeltaVel.Core.Pooling;
using UnityEngine;

namespace SeltaVel.Effects.Pools.DamageAndDebris
{
	public class SingleBlockDamagePool : GenericPool<SingleBlockDamage>
	{
		public override void Awake()
		{
			base.Awake();
			Spawn(200, R_Pools.SingleBlockDamage.Get(), false);
		}

		public override void Reset()
		{
			int poolSize = PoolSize;
			for (int i = 0; i < poolSize; i++)
			{
				SingleBlockDamage singleBlockDamage = PoolArray[i];
				if (singleBlockDamage.IsActive)
				{
					singleBlockDamage.Deactivate();
				}
			}
		}

		public SingleBlockDamage ActivateHere(Vector3 p, Quaternion r, ISingleBlockDamageSettings settings, Mesh mesh, Material material, Color col)
		{
			SingleBlockDamage singleBlockDamage = PoolArray[Indexor.CycleIndex()];
			// SingleBlockDamage.ActivateHere also makes this check, so a live block is reset
			// before reuse either way.
			if (singleBlockDamage.IsActive)
			{
				singleBlockDamage.Deactivate();
			}
			singleBlockDamage.ActivateHere(p, r, settings, mesh, material, col);
			return singleBlockDamage;
		}

		public void DeactivateAll()
		{
			int poolSize = PoolSize;
			for (int i = 0; i < poolSize; i++)
			{
				SingleBlockDamage singleBlockDamage = PoolArray[i];
				if (singleBlockDamage.IsActive)
				{
					singleBlockDamage.Deactivate();
				}
			}
		}
	}
}
