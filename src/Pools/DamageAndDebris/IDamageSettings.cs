/*
 * Supplies the mass and volume figures used for damage.
 */
using SeltaVel.Core.Units;

namespace SeltaVel.Effects.Pools.DamageAndDebris
{
	public interface IDamageSettings
	{
		Mass Mass
		{
			get;
		}

		Volume Volume
		{
			get;
		}
	}
}
