namespace SeltaVel.Effects
{
	using SeltaVel.Core.CSharp;
	using UnityEngine;
	/// <summary>
	/// Script for keeping the pitch of a sound in step with the game's time
	/// scale once this script's game object's life has started.
	/// </summary>
	public class SoundPitchMaintainer : MonoBehaviour
	{
		/// <summary>
		/// Link to audio source for the sound.
		/// </summary>
		public AudioSource AS;

		/// <summary>
		/// Factor to use for baseline sound pitch.
		/// </summary>
		public float pitchFactor = 1.0f;

		/// <summary>
		/// Last time scale applied to the pitch; -1 until the first Update applies one.
		/// </summary>
		private float timeScale = -1f;

		/// <summary>
		/// Connect to our audio source.
		/// </summary>
		public void Start()
		{
			AS = gameObject.EnsureComponent<AudioSource>();
			// Every maintained sound starts at a tenth of full volume.
			AS.volume = 0.1f;
		}
		/// <summary>
		/// Change pitch of the sound source depending on the time scale.
		/// </summary>
		public void Update()
		{
			float newTimeScale = Time.timeScale;
			// The stored scale starts at -1, so the first Update sets the pitch.
			if (AS && timeScale != newTimeScale)
			{
				// Example: a time scale of 0.5 with a factor of 2 gives a pitch of 1.
				AS.pitch = newTimeScale * pitchFactor;
				timeScale = newTimeScale;
			}
		}

		/// <summary>
		/// Update the pitch of the sound.
		/// </summary>
		/// <param name="newPitchFactor">New pitch factor.</param>
		public void SetPitchFactor(float newPitchFactor)
		{
			pitchFactor = newPitchFactor;
			// Sets the pitch at the current time scale. It needs AS, so it must not be called
			// before Start.
			AS.pitch = Time.timeScale * newPitchFactor;
		}
	}
}
