/*
 * A single yes-or-no check, CanI, that callers ask before going ahead.
 */
namespace SeltaVel.Effects.Regulation
{
	public interface ILimiter
	{
		bool CanI();
	}
}
