namespace SeltaVel.Effects.SpecialSounds
{
	using SeltaVel.Core.CSharp;

	/// <summary>
	/// Class representing the barrel sound
	/// </summary>
	public sealed class BarrelSound : SpecialSound
	{
		public static ISpecialSound me;

		/// <summary>
		/// Awake
		/// </summary>
		protected override void Awake()
		{
			base.Awake();

			// Each sound type keeps only its most recent instance; a later Awake replaces the
			// static reference.
			me = this;
			OurAudioSource.PlayLooped(R_SoundEffects.Barrel.Get());
		}
	}

	/// <summary>
	/// Class representing the CJE sound
	/// </summary>
	public sealed class CJESound : SpecialSound
	{
		public static ISpecialSound me;

		/// <summary>
		/// Awake
		/// </summary>
		protected override void Awake()
		{
			base.Awake();

			me = this;
		}
	}

	/// <summary>
	/// Class representing the CRAM sound
	/// </summary>
	public sealed class CramSound : SpecialSound
	{
		public static ISpecialSound me;

		/// <summary>
		/// Awake
		/// </summary>
		protected override void Awake()
		{
			base.Awake();

			me = this;
			OurAudioSource.PlayLooped(R_SoundEffects.Cram.Get());
		}
	}

	public class HelicopterSound : SpecialSound
	{
		public static ISpecialSound me;

		/// <summary>
		/// Awake
		/// </summary>
		protected override void Awake()
		{
			// Here the reference is set before base.Awake, unlike the other sounds.
			me = this;

			base.Awake();

			OurAudioSource.PlayLooped(R_SoundEffects.Helicopter.Get());
		}
	}

	public class IonSound : SpecialSound
	{
		/// <summary>
		/// Typed as IonSound rather than ISpecialSound, so callers can reach the members specific
		/// to this class.
		/// </summary>
		public static IonSound me;

		/// <summary>
		/// Awake
		/// </summary>
		protected override void Awake()
		{
			base.Awake();

			me = this;
			OurAudioSource.PlayLooped(R_SoundEffects.Ion.Get());
		}
	}

	public class JetSound : SpecialSound
	{
		public static ISpecialSound me;

		/// <summary>
		/// Awake
		/// </summary>
		protected override void Awake()
		{
			base.Awake();

			me = this;
			OurAudioSource.PlayLooped(R_SoundEffects.Jet.Get());
		}
	}


	/// <summary>
	/// Class representing the laser sound
	/// </summary>
	public class LaserSound : SpecialSound
	{
		public static ISpecialSound me;

		/// <summary>
		/// Awake
		/// </summary>
		protected override void Awake()
		{
			base.Awake();

			me = this;
			OurAudioSource.PlayLooped(R_SoundEffects.Laser.Get());
		}
	}

	/// <summary>
	/// Class representing the missile sound
	/// </summary>
	public class MissileSound : SpecialSound
	{
		public static ISpecialSound me;

		/// <summary>
		/// Awake
		/// </summary>
		protected override void Awake()
		{
			base.Awake();

			me = this;
			OurAudioSource.PlayLooped(R_SoundEffects.Missile.Get());
		}
	}
    
	/// <summary>
	/// Class representing the propeller sound
	/// </summary>
	public class PropSound : SpecialSound
	{
		public static ISpecialSound me;

		/// <summary>
		/// Awake
		/// </summary>
		protected override void Awake()
		{
			base.Awake();

			me = this;
			OurAudioSource.PlayLooped(R_SoundEffects.Propeller.Get());
		}
	}
}
