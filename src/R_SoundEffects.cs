/*
 * Holds static audio clip loaders for ambient, vehicle and weapon sounds under R_SoundEffects.
 * Every field uses AudioClipLoader with a path, except Boat, which wraps its own Resources.Load
 * call in a generic Loader.
 */
namespace SeltaVel.Effects
{
	using SeltaVel.Core.ResourceAccess;
	using UnityEngine;


	public class R_SoundEffects
	{
		public static AudioClipLoader Ocean = new AudioClipLoader("R_SoundEffects/Ocean");
		public static AudioClipLoader Space = new AudioClipLoader("R_SoundEffects/space_alt");
		public static AudioClipLoader WindHighAlt = new AudioClipLoader("R_SoundEffects/wind_highalt");
		public static AudioClipLoader Underwater = new AudioClipLoader("R_SoundEffects/underwater");
		/// <summary>
		/// Boat supplies a load delegate instead of a path, so changing its asset means editing the
		/// lambda.
		/// </summary>
		public static Loader<AudioClip> Boat = new Loader<AudioClip>(() => Resources.Load<AudioClip>("R_SoundEffects/Ship_woodcreek"));
		public static AudioClipLoader Turret = new AudioClipLoader("R_SoundEffects/210863__sounduser__mechanical");
		public static AudioClipLoader Shield = new AudioClipLoader("R_SoundEffects/195260__sounduser__fx-drone-low-tone-mech-drone-pulse-tlspc-02");
		public static AudioClipLoader Helicopter = new AudioClipLoader("R_SoundEffects/heliblade");
		public static AudioClipLoader Jet = new AudioClipLoader("R_SoundEffects/JetSound");
		public static AudioClipLoader Ion = new AudioClipLoader("R_SoundEffects/IonSound");
		public static AudioClipLoader Propeller = new AudioClipLoader("R_SoundEffects/Propeller_echo");
		/// <summary>
		/// Barrel loads the turret_turn clip, while Turret loads a different clip, so match assets
		/// by path rather than by field name.
		/// </summary>
		public static AudioClipLoader Barrel = new AudioClipLoader("R_SoundEffects/turret_turn");
		public static AudioClipLoader Cram = new AudioClipLoader("R_SoundEffects/151917__sounduser__mechanical-drone");
		public static AudioClipLoader Missile = new AudioClipLoader("R_SoundEffects/Missile_fire");
		public static AudioClipLoader Laser = new AudioClipLoader("R_SoundEffects/laser continuous");
	}
}
