/*
 * Adjusts a requested volume, and min and max distances for a given listener distance.
 */
namespace SeltaVel.Effects.SoundSystem
{
	public interface IRepetativeSoundTweaker
	{
		float AdjustVolume(float requestedVolume);

		float AdjustDistances(float minDistance, float maxDistance, float listenerDistance);
	}
}
