/*
 * An immutable candidate: a song, its selection weight and the request it came from, which
 * PlaySong logs when debugging.
 */
using SeltaVel.Core.Help;

namespace SeltaVel.Effects.MusicManagers
{
	public class SongChance<TSong>
	{
		public TSong Song
		{
			get;
		}

		public float Likelihood
		{
			get;
		}

		public IMusicRequest Request
		{
			get;
		}

		public SongChance(TSong song, float likelihood, IMusicRequest request)
		{
			this.Song = song;
			this.Likelihood = likelihood;
			this.Request = request;
		}
	}
}
