/*
 * A damage piece linked to debris. It gives its mass, volume and transform, and offers
 * DieNowNoCommsToDebris.
 */
using SeltaVel.Core.Units;
using UnityEngine;

namespace SeltaVel.Effects.Pools.DamageAndDebris
{
	public interface IDamage
	{
		IDebris Debris
		{
			get;
			set;
		}

		void DieNowNoCommsToDebris();

		Mass Mass
		{
			get;
		}

		Volume Volume
		{
			get;
		}

		Transform MyTransform
		{
			get;
		}
	}
}
