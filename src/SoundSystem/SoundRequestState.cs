/*
 * The three states a sound request can be in: Idle, Playing and Done.
 */
namespace SeltaVel.Effects.SoundSystem
{
	public enum SoundRequestState
	{
		Idle,
		Playing,
		Done
	}
}
