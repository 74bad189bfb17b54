/*
 * Two colours for a placement indicator: Green and Red.
 */
namespace SeltaVel.Effects.Pools.Placements
{
	public enum PlacementIndicatorColor
	{
		Green,
		Red
	}
}
