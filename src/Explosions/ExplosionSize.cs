/*
 * Explosion size classes with explicit integer values, where Unassigned is 0 and so the default.
 */
namespace SeltaVel.Effects.Explosions
{
	public enum ExplosionSize
	{
		Unassigned = 0,
		Small = 3,
		Medium = 6,
		Large = 9,
		Huge = 15
	}
}
