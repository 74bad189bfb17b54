/*
 * A sound source with a settable velocity and clip. NoiseHere takes a point, a minimum distance
 * and a pitch that defaults to 1, and returns a bool.
 */
using UnityEngine;

namespace SeltaVel.Effects.SpecialSounds
{
	public interface ISpecialSound
	{
		Vector3 VelocityOfSource
		{
			get;
			set;
		}

		bool NoiseHere(Vector3 p, float minDistance, float pitch = 1f);

		void SetNewClip(AudioClip theClip);
	}
}
