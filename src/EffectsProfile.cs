namespace SeltaVel.Effects
{
	using SeltaVel.Profiling;
	using SeltaVel.Profiling.ProfileTypes;

	/// <summary>
	///  <para>Class for Effects profile.</para> 
	/// </summary>
	public class EffectsProfile : AbstractModule<EffectsProfile>
	{
		/// <summary>
		/// Sets up profiler properties
		/// </summary>
		/// <param name="collection">Profile group collections</param>
		public override void OnAdd(IProfileCollection collection)
		{
			// All four profiles go under the "Audio" group, including the particle one.
			var group = new Grouping(collection, "Audio");
			// The two sound manager profiles are meant to be read together: one timing the update
			// with its locks, the other without them.
			this.AdvSoundManagerUpdate = new BasicProfileInDefault(collection, group, "Sound manager update");
			this.AdvSoundManagerUpdateWithoutLocks = new BasicProfileInDefault(collection, group, "Sound manager update (no locks)");
			this.AudioSourcePlay = new BasicProfileInDefault(collection, group, "Audio source play");
			// A single profile covers particle control for every emitter, not one per effect.
			this.ParticleEffectSystemUpdate = new BasicProfileInDefault(collection, group, "Particle control (all)");
		}

		/// <summary>
		/// Gets the Advanced Sound Manager Update Profiler
		/// </summary>
		/// <returns>Instance of IProfile as Profiler</returns>
		public IProfile AdvSoundManagerUpdate
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the Advanced Sound Manager Update wrapped with lock Profiler
		/// </summary>
		/// <returns>Instance of IProfile as Profiler</returns>
		public IProfile AdvSoundManagerUpdateWithoutLocks
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the Audio Source Play Profiler
		/// </summary>
		/// <returns>Instance of IProfile as Profiler</returns>
		public IProfile AudioSourcePlay
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the Particle system Profiler
		/// </summary>
		/// <returns>Instance of IProfile as Profiler</returns>
		public IProfile ParticleEffectSystemUpdate
		{
			get;
			private set;
		}
	}
}
