using System.Globalization;
using SeltaVel.Core.Help;

namespace SeltaVel.Effects.MusicManagers
{
	public static class MusicHelper
	{
		/// <summary>
		/// Parses "tag[weight], tag" into lower-case tags with '#' and spaces removed; e.g.
		/// "#Calm[2], war" gives calm:2 and war:1. Unparsable or missing weights become 1.
		/// </summary>
		public static TagLikelihood[] TagConverter(string tagLine)
		{
			string[] strings = tagLine.Replace(" ", "").Split(new char[]
			{
				','
			});
			TagLikelihood[] array = new TagLikelihood[strings.Length];
			string text = null;
			for (int i = 0; i < strings.Length; i++)
			{
				if (strings[i].ContentsOfSquareBrackets(ref text))
				{
					string text2 = strings[i];
					text2 = text2.Replace("[" + text + "]", "").ToLowerInvariant();
					text2 = text2.Replace("#", "");
					array[i].Tag = text2;
					float likelihood;
					if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out likelihood))
					{
						array[i].Likelihood = likelihood;
					}
					else
					{
						array[i].Likelihood = 1f;
					}
				}
				else
				{
					string text3 = strings[i];
					text3 = text3.ToLowerInvariant();
					text3 = text3.Replace("#", "");
					array[i].Tag = text3;
					array[i].Likelihood = 1f;
				}
			}
			return array;
		}
	}
}
