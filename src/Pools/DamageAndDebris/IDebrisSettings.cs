/*
 * Supplies the debris buoyancy force per volume and the local wave settings.
 */
using SeltaVel.Core.SeaSurface;
using SeltaVel.Core.Units;

namespace SeltaVel.Effects.Pools.DamageAndDebris
{
	public interface IDebrisSettings
	{
		ForcePerVolume BuoyancyPerVolume
		{
			get;
		}

		WaveSettings LocalWaveSettings
		{
			get;
		}
	}
}
