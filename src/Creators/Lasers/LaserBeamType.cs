/*
 * Three kinds of laser beam that the effect creators can choose between.
 */
namespace SeltaVel.Effects.Creators.Lasers
{
	public enum LaserBeamType
	{
		LaserBeam,
		LaserBeamThingHit,
		LaserBeamSimpleNoAutoRender
	}
}
