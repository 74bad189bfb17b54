/*
 * Keeps a pool of smoke emitters, each keyed by its parent, local position and local forward
 * direction. GetSmoker returns the matching emitter, or creates one, and marks it as touched. Each
 * fixed update, the manager destroys emitters not touched for more than 1.2 s, and activates or
 * deactivates the others by their parent's visibility. Callers must keep calling GetSmoker while
 * they want the smoke; if they stop, it is removed about 1.2 s later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SeltaVel.Core.Timing;
using SeltaVel.Core.UniverseRepresentation;
using SeltaVel.Core.UniverseRepresentation.Positioning;
using UnityEngine;

namespace SeltaVel.Effects.Smokers
{
	public class Smokers : ISmokers
	{
		private static Smokers _instance = null;
		public static ISmokers Instance
		{
			get { return _instance ?? (_instance = new Smokers()); }
		}

		private List<ISmokerToManager> AllSmokers = new List<ISmokerToManager>();

		private Smokers()
		{
			GameEvents.FixedUpdateEvent.RegWithEvent(RunFixedUpdate);
		}

		private void RunFixedUpdate(ITimeStep dt)
		{
			// After RemoveAt, both the index and the cached count are stepped back, so the next
			// element is not skipped and the loop does not run past the end.
			for (int i = AllSmokers.Count, j = 0; j < i; j++)
			{
				if (AllSmokers[j].TimeSinceTouched > 1.2f)
				{
					AllSmokers[j].Destroy();
					AllSmokers.RemoveAt(j);
					j--;
					i--;
				}
				else if(!AllSmokers[j].Parent.Visible)
				{
					AllSmokers[j].SetEnabled(false);
				}
				else
				{
					AllSmokers[j].SetEnabled(true);
				}
			}
		}

		public ISmoker GetSmoker(IParent parent, Vector3 localPosition, Vector3 localForward)
		{
			// A linear search over all emitters; position and forward are compared with Vector3
			// ==, which Unity treats as equal within a small tolerance.
			ISmokerToManager s = AllSmokers.FirstOrDefault(t => (t.Parent == parent && t.LocalPosition == localPosition && t.LocalForward == localForward));

			if (s == null)
			{
				s = new Smoker(parent, localPosition, localForward);
				AllSmokers.Add(s);
			}

			// Touching on every lookup is what keeps an existing emitter alive.
			s.Touched();

			return s;
		}
	}


	public class Smoker : ISmokerToManager
	{
		private ParticleSystem FlameSystem;
		private ParticleSystem SmokeSystem;
		private ParticleSystem ExhaustSystem;
		private GameObject GO;

		public IParent Parent { get; private set; }
		public Vector3 LocalPosition { get; private set; }
		public Vector3 LocalForward { get; private set; }


		private bool _enabled = true;

		/// <summary>
		/// Skips SetActive when the state is unchanged; the manager calls this for every emitter on
		/// every fixed update.
		/// </summary>
		public void SetEnabled(bool enabled)
		{
			if (enabled == _enabled)
				return;
			_enabled = enabled;
			GO.SetActive(enabled);
		}


		/// <summary>
		/// The Smoker prefab must contain children at the paths Flame, Flame/Smoke and Exhaust,
		/// each with a ParticleSystem.
		/// </summary>
		public Smoker(IParent parent, Vector3 localPosition, Vector3 localForward)
		{
			Parent = parent;
			LocalPosition = localPosition;
			LocalForward = localForward;

			GO = R_Effects.Smoker.InstantiateACopy();
			GO.transform.parent = Parent.MyTransform;
			GO.transform.localPosition = localPosition;
			// LookRotation points the emitter's local z axis along localForward.
			GO.transform.localRotation = Quaternion.LookRotation(localForward);

			FlameSystem = GO.transform.Find("Flame").GetComponent<ParticleSystem>();
			SmokeSystem = GO.transform.Find("Flame/Smoke").GetComponent<ParticleSystem>();
			ExhaustSystem = GO.transform.Find("Exhaust").GetComponent<ParticleSystem>();

			Touched();
		}

		public void SetExhaustColor(Color color)
		{
			ParticleSystem.MainModule main = ExhaustSystem.main;
			main.startColor = color;
		}

		public void SetFlameColor(Color flameColor, Color smokeColor)
		{
			ParticleSystem.MainModule main = FlameSystem.main;
			main.startColor = flameColor;

			main = SmokeSystem.main;
			main.startColor = smokeColor;
		}

		public void SetFlameRateAndSize(float rate, float size)
		{
			ParticleSystem.EmissionModule em = FlameSystem.emission;
			em.rateOverTime = rate;

			ParticleSystem.MainModule main = FlameSystem.main;
			main.startSize = size;
		}

		public void SetExhaustRateAndSize(float rate, float size)
		{
			ParticleSystem.EmissionModule em = ExhaustSystem.emission;
			em.rateOverTime = rate;

			ParticleSystem.MainModule main = ExhaustSystem.main;
			main.startSize = size;
		}

		public void SetFlameRefFrame(ParticleSystemSimulationSpace space)
		{
			ParticleSystem.MainModule main = FlameSystem.main;
			main.simulationSpace = space;
		}

		public void SetFlameSecondarySmokePerFlameParticle(int count)
		{
			ParticleSystem.EmissionModule em = SmokeSystem.emission;
			em.rateOverTime = count;
		}

		public float TimeSinceTouched
		{
			// Measured in game time, so while game time is frozen no emitter ages toward the 1.2 s
			// cutoff.
			get { return GameTimer.Instance.TimeCache - _lastTouched; }
		}

		private float _lastTouched = -10f;

		public void Touched()
		{
			_lastTouched = GameTimer.Instance.TimeCache;
		}

		/// <summary>
		/// Destroys only the GameObject; removing the emitter from the manager's list is done in
		/// RunFixedUpdate.
		/// </summary>
		public void Destroy()
		{
			UnityEngine.Object.Destroy(GO);
		}
	}
}
