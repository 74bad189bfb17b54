/*
 * Pairs a tag name with its weight. ToString prints it as "tag: weight".
 */
namespace SeltaVel.Effects.MusicManagers
{
	public struct TagLikelihood
	{
		public string Tag;

		public float Likelihood;

		public override string ToString()
		{
			return string.Format("{0}: {1}", this.Tag, this.Likelihood);
		}
	}
}
