/*
 * The contract for the song library and picker that AdvMusicPlayer uses. Songs are added under
 * tags, and the trigger methods return a SongChance, which the player treats as possibly null.
 */
using SeltaVel.Core.Help;
using SeltaVel.Core.Widgets;

namespace SeltaVel.Effects.MusicManagers
{
	public interface IAdvMusicManager<TSong>
	{
		RealTime NewSongPlayed
		{
			get;
		}

		SongChance<TSong> TriggerAgain(float nullChance);

		SongChance<TSong> TriggerSpecial(IMusicRequest specialRequest);

		void AddToLibrary(string tag, TSong song);

		CallbackWithArg<SongSelector<TSong>> OnSelectionOfMusic
		{
			get;
		}

		void TriggerSpecialQueued(IMusicRequest specialRequest);

		SongChance<TSong> RunSpecialTriggerQueue();

		float WeightingForSpecialCalls();
	}
}
