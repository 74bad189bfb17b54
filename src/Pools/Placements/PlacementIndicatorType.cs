/*
 * Indicator kinds, lower-case as declared: placement, receive, give and both.
 */
namespace SeltaVel.Effects.Pools.Placements
{
	public enum PlacementIndicatorType
	{
		placement,
		receive,
		give,
		both
	}
}
