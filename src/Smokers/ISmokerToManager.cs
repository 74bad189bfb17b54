/*
 * A smoker as its manager sees it: it can be destroyed and reports the time since it was last
 * touched.
 */
namespace SeltaVel.Effects.Smokers
{
	public interface ISmokerToManager : ISmoker
	{
		void Destroy();

		float TimeSinceTouched
		{
			get;
		}
	}
}
