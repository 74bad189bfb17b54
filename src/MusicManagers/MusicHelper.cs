/*
 * Parses a comma-separated tag line into one TagLikelihood per piece. All spaces are removed
 * first. Each tag is lower-cased and its '#' characters are dropped. When ContentsOfSquareBrackets
 * finds bracketed text, that text is stripped from the tag and parsed as the weight. If there is
 * no weight, or it cannot be parsed, the weight is 1. For example, "Calm, #Night" gives calm and
 * night, each with weight 1.
 */
using System.Globalization;
using SeltaVel.Core.Help;

namespace SeltaVel.Effects.MusicManagers
{
	public static class MusicHelper
	{
		public static TagLikelihood[] TagConverter(string tagLine)
		{
			string[] entries = tagLine.Replace(" ", "").Split(',');
			TagLikelihood[] tags = new TagLikelihood[entries.Length];
			string weight = null;
			for (int i = 0; i < entries.Length; i++)
			{
				if (entries[i].ContentsOfSquareBrackets(ref weight))
				{
					string tag = entries[i];
					tag = tag.Replace("[" + weight + "]", "").ToLowerInvariant();
					tag = tag.Replace("#", "");
					// TagLikelihood is a struct, so the fields are written directly into the array
					// slot.
					tags[i].Tag = tag;
					if (float.TryParse(weight, NumberStyles.Float, CultureInfo.InvariantCulture, out float likelihood))
					{
						tags[i].Likelihood = likelihood;
					}
					else
					{
						tags[i].Likelihood = 1f;
					}
				}
				else
				{
					string tag = entries[i];
					tag = tag.ToLowerInvariant();
					tag = tag.Replace("#", "");
					tags[i].Tag = tag;
					tags[i].Likelihood = 1f;
				}
			}
			return tags;
		}
	}
}
