/*
 * The music operations other code calls. GetSingleton returns either the live player or a mock
 * through this interface.
 */
namespace SeltaVel.Effects.MusicManagers
{
	public interface IAdvMusicPlayer
	{
		void TriggerAgain(string reason, float nullChance);

		void TriggerSpecial(IMusicRequest specialRequest, string reason);

		void TriggerSpecialQueued(IMusicRequest specialRequest, string reason);

		void StopMusic();

		void AllowMusic();
	}
}
