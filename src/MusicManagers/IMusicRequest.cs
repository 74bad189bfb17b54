/*
 * A music request, made of its raw tag text and its parsed, weighted tags.
 */
namespace SeltaVel.Effects.MusicManagers
{
	public interface IMusicRequest
	{
		string RawTagString
		{
			get;
		}

		TagLikelihood[] Tags
		{
			get;
		}
	}
}
