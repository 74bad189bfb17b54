/*
 * Three arrow colours the effect creators can pick from: Red, Green and Blue.
 */
namespace SeltaVel.Effects.Creators
{
	public enum ArrowColor
	{
		Red,
		Green,
		Blue
	}
}
