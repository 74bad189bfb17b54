/*
 * Wraps a ParticleSystem. It exposes the system, its emission rate and on-flag, and Emit for
 * manual bursts.
 */
using UnityEngine;

namespace SeltaVel.Effects.Regulation.Particles
{
	public interface IParticleSystemWrapper
	{
		ParticleSystem GetSystem();

		float EmissionRate
		{
			get;
			set;
		}

		bool EnableEmission
		{
			get;
			set;
		}

		void Emit(int count);
	}
}
