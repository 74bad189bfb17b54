/*
 * Implements IAdvMusicPlayer with methods that have empty bodies, so every trigger, stop and allow
 * call does nothing.
 */
namespace SeltaVel.Effects.MusicManagers
{
    public class MockAdvMusicPlayer : IAdvMusicPlayer
    {
        public void TriggerAgain(string reason, float nullChance)
        {
        }

        public void TriggerSpecial(IMusicRequest specialRequest, string reason)
        {
        }

        public void TriggerSpecialQueued(IMusicRequest specialRequest, string reason)
        {
        }

        public void StopMusic()
        {
        }

        public void AllowMusic()
        {
        }
    }
}
