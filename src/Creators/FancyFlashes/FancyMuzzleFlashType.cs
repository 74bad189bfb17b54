/*
 * Size classes for fancy muzzle flashes, with Unassigned first so it is the default value.
 */
namespace SeltaVel.Effects.Creators.FancyFlashes
{
	public enum FancyMuzzleFlashType
	{
		Unassigned,
		Huge,
		Large,
		Medium,
		Small
	}
}
