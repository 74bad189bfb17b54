/*
 * Takes a SoundRequest and plays it.
 */
namespace SeltaVel.Effects.SoundSystem
{
	public interface IAdvSoundManager
	{
		void PlaySound(SoundRequest request);
	}
}
