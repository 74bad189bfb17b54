/*
 * Reports a full-mode flag together with average and not-paused frame rates.
 */
namespace SeltaVel.Effects.Regulation
{
	public interface IProcessorLoading
	{
		bool FullMode
		{
			get;
		}

		float AverageFrameRate
		{
			get;
		}

		float FrameRateNotPaused
		{
			get;
		}
	}
}
