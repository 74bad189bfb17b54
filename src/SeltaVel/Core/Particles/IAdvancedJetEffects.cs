/*
 * Special effects that can also switch a light and a flame on or off.
 */
namespace SeltaVel.Core.Particles
{
	public interface IAdvancedJetEffects : IAdvancedSpecialEffects
	{
		void EnableLight(bool isToEnable);

		void EnableFlame(bool isToEnable);
	}
}
