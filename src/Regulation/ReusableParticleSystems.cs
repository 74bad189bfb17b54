/*
 * Holds shared particle systems by name. On first access, the singleton creates two: vented steam
 * and fuel-engine smoke. Both are parented under the object found by name as "GAME STATE", and
 * callers look them up with Get.
 */
using System.Collections.Generic;
using SeltaVel.Effects.Regulation.Particles;
using UnityEngine;

namespace SeltaVel.Effects.Regulation
{
	public class ReusableParticleSystems
	{


		private static ReusableParticleSystems _instance;

		public static ReusableParticleSystems  Instance
		{
			get { return _instance ?? (_instance = new ReusableParticleSystems()); }
		}


		private readonly Dictionary<string, ParticleSystemWrapper> _systems = new Dictionary<string, ParticleSystemWrapper>();

		private ReusableParticleSystems()
		{
			Add(new ParticleSystemWrapper(R_Effects.SteamVenting.InstantiateACopy().GetComponent<ParticleSystem>(), false), "vented steam");
			ParticleSystem smoke = R_Effects.FuelEngineSmoke.InstantiateACopy().GetComponent<ParticleSystem>();
			ParticleSystem.MainModule main = smoke.main;
			// World space leaves emitted smoke behind as the emitter moves, and the small negative
			// gravity makes it drift upward.
			main.simulationSpace = ParticleSystemSimulationSpace.World;
			main.gravityModifier = -0.1f;
			Add(new ParticleSystemWrapper(smoke, false), "fuel engine");
		}


		/// <summary>
		/// Adding a key that is already present throws, because Dictionary.Add refuses duplicates.
		/// </summary>
		public void Add(ParticleSystemWrapper newSystem, string key)
		{
			newSystem.Transform.parent = GameObject.Find("GAME STATE").transform;
			_systems.Add(key, newSystem);
		}


		public ParticleSystemWrapper Get(string key)
		{
			// An unknown key returns null rather than throwing.
			_systems.TryGetValue(key, out ParticleSystemWrapper system);
			return system;
		}
	}
}
