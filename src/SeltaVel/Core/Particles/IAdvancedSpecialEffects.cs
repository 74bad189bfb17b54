/*
 * An effect component that exposes its MonoBehaviour as I. Init takes the camera distance and a
 * config. EmissionUpdate takes a time step, a fraction and an optional colour, plus a water level
 * that defaults to 0. The component also offers Restart, Stop and OnShift.
 */
using SeltaVel.Constructs;
using UnityEngine;

namespace SeltaVel.Core.Particles
{
	public interface IAdvancedSpecialEffects
	{
		MonoBehaviour I
		{
			get;
		}

		void OnShift();

		void Init(CamDistance camDistance, IEffectConfig effectConfig);

		void EmissionUpdate(float dt, bool isForwardFraction, float fraction, bool useSpecificColor, Color specificColor, float waterLevel = 0f);

		void Restart();

		void Stop();
	}
}
