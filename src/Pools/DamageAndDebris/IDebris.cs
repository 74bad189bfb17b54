/*
 * A debris body that exposes its transform and rigidbody; BlockLost takes an IDamage.
 */
using UnityEngine;

namespace SeltaVel.Effects.Pools.DamageAndDebris
{
	public interface IDebris
	{
		Transform MyTransform
		{
			get;
		}

		void BlockLost(IDamage damage);

		Rigidbody MyRigidbody
		{
			get;
		}
	}
}
