/*
 * Exposes the distance to the camera for effects to read.
 */
namespace SeltaVel.Core.Particles
{
	public interface IConstructEffects
	{
		float DistanceToCamera
		{
			get;
		}
	}
}
