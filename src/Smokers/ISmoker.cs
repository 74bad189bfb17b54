/*
 * A smoke and flame emitter placed at a local position and direction on its parent. It has setters
 * for exhaust and flame colours, rates and sizes, the flame's simulation space and its enabled
 * state. Touched pairs with TimeSinceTouched on ISmokerToManager.
 */
using UnityEngine;

namespace SeltaVel.Effects.Smokers
{
	public interface ISmoker
	{
		IParent Parent
		{
			get;
		}

		Vector3 LocalPosition
		{
			get;
		}

		Vector3 LocalForward
		{
			get;
		}

		void SetExhaustColor(Color color);

		void SetFlameColor(Color flameColor, Color smokeColor);

		void SetFlameRateAndSize(float rate, float size);

		void SetFlameSecondarySmokePerFlameParticle(int count);

		void SetExhaustRateAndSize(float rate, float size);

		void SetFlameRefFrame(ParticleSystemSimulationSpace space);

		void Touched();

		void SetEnabled(bool enabled);
	}
}
