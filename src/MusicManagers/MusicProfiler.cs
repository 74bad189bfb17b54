using SeltaVel.Profiling;
using SeltaVel.Profiling.ProfileTypes;

namespace SeltaVel.Effects.MusicManagers
{
	/// <summary>
	/// A profiling module that, when added, creates a "Music" group holding one profile, exposed as
	/// Selection.
	/// </summary>
	internal class MusicProfiler : AbstractModule<MusicProfiler>
	{
		public IProfile Selection
		{
			get;
			private set;
		}

		public override void OnAdd(IProfileCollection collection)
		{
			Grouping grouping = new Grouping(collection, "Music");
			this.Selection = new BasicProfileInDefault(collection, grouping, "Selection of new tracks");
		}
	}
}
