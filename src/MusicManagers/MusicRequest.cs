/*
 * A mutable IMusicRequest built from a tag line. The default constructor leaves an empty string
 * and no tags, so ContainsValidTags is false. Change re-parses the request in place.
 */
using SeltaVel.Core.Help;

namespace SeltaVel.Effects.MusicManagers
{
	public class MusicRequest : IMusicRequest
	{
		public string RawTagString
		{
			get;
			private set;
		} = "";

		public TagLikelihood[] Tags
		{
			get;
			private set;
		} = new TagLikelihood[0];

		public bool ContainsValidTags
		{
			get
			{
				return this.Tags.Length != 0;
			}
		}

		public MusicRequest()
		{
		}

		public MusicRequest(string tagLine)
		{
			this.RawTagString = tagLine;
			this.Tags = MusicHelper.TagConverter(tagLine);
		}

		public void Change(string tagLine)
		{
			this.RawTagString = tagLine;
			this.Tags = MusicHelper.TagConverter(tagLine);
		}

		public void Multiply(float factor)
		{
			// Scales every weight in place; a factor of 0.5 turns a weight of 2 into 1.
			for (int i = 0; i < this.Tags.Length; i++)
			{
				this.Tags[i].Likelihood = this.Tags[i].Likelihood * factor;
			}
		}
	}
}
