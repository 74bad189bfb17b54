/*
 * Turns requests into weighted song candidates from a tag-to-songs library and picks one through
 * RandomSelection. Each request is counted once, because the HashSet rejects repeats.
 */
using System.Collections.Generic;
using SeltaVel.Core.Widgets;

namespace SeltaVel.Effects.MusicManagers
{
	public class SongSelector<TSong>
	{
		private Dictionary<string, List<TSong>> _tagsAndSongs
		{
			get;
		}

		private HashSet<IMusicRequest> _servicedRequests = new HashSet<IMusicRequest>();

		private RandomSelection<SongChance<TSong>> Widget = new RandomSelection<SongChance<TSong>>
		{
			NullChance = 1f
		};

		public SongSelector(Dictionary<string, List<TSong>> library, float nullChance = 1f)
		{
			this._tagsAndSongs = library;
			this.Widget.NullChance = nullChance;
		}

		public void AddRequest(IMusicRequest request, float weight = 1f)
		{
			if (this._servicedRequests.Add(request))
			{
				foreach (TagLikelihood eachTagAndWeighting in request.Tags)
				{
					// Tags missing from the library add nothing. A song listed under several tags
					// gets one entry per tag.
					if (this._tagsAndSongs.TryGetValue(eachTagAndWeighting.Tag, out List<TSong> list))
					{
						float songCount = list.Count;
						foreach (TSong song in list)
						{
							// A tag's weight is split evenly across its songs and then multiplied
							// by the request weight. A tag weighted 2 with 4 songs, at weight 1,
							// gives each song 0.5.
							this.Widget.Add(new SongChance<TSong>(song, eachTagAndWeighting.Likelihood / songCount * weight, request));
						}
					}
				}
			}
		}

		public SongChance<TSong> Pick()
		{
			return this.Widget.Select(t => t.Likelihood);
		}
	}
}
