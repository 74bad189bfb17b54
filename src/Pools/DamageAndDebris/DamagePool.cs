/*
 * Holds 1000 pooled Damage blocks and hands out the slot Indexor.CycleIndex picks;
 * Damage.ActivateHere clears any block still in use in that slot.
 */
using SeltaVel.Core.Pooling;
using UnityEngine;

namespace SeltaVel.Effects.Pools.DamageAndDebris
{
	public class DamagePool : GenericPool<Damage>
	{
		public override void Awake()
		{
			base.Awake();
			Rigidbody rigidbody = base.gameObject.AddComponent<Rigidbody>();
			rigidbody.useGravity = false;
			Spawn(1000, R_Pools.Damage.Get(), false);
		}

		public override void Reset()
		{
		}

		public Damage ActivateHere(Vector3 position, Quaternion rotation, IRenderableAsDamage renderable)
		{
			Damage result = PoolArray[Indexor.CycleIndex()];
			result.ActivateHere(position, rotation, renderable);
			return result;
		}
	}
}
