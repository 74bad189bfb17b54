/*
 * Simple muzzle flash kinds, one per weapon class: Pistol, Rifle, Shotgun and Heavy.
 */
namespace SeltaVel.Effects.Creators.SimpleFlashes
{
	public enum MuzzleFlashType
	{
		Pistol,
		Rifle,
		Shotgun,
		Heavy
	}
}
